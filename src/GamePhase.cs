/// <summary>
/// Match lifecycle phases in value order: not started, playing, ended.
/// </summary>
public enum GamePhase
{
    NotStarted = 0,
    Playing = 1,
    GameEnd = 2,
}
