/*
 * Service contract exposing settable game controller, game mode and manager references.
 */
using SeltaRia.Core;

public interface IGameService : IService
{
    GameController GameController { get; set; }
    BaseGameMode GameMode { get; set; }
    GameModeManager GameModeManager { get; set; }
}
