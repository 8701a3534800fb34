using SeltaRia.Core;

/// <summary>
/// Holds what the running match published: its controller, mode and mode manager (null between
/// matches).
/// </summary>
public class GameService : Service, IGameService
{
    public GameController GameController { get; set; }
    public BaseGameMode GameMode { get; set; }
    public GameModeManager GameModeManager { get; set; }
}
