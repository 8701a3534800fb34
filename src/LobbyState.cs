/// <summary>
/// Lobby screens or actions, from entering a player name through to Quit.
/// </summary>
public enum LobbyState
{
    PlayerName = 0,
    MainMenu = 1,
    Host = 2,
    Join = 3,
    Settings = 4,
    ChangeServer = 5,
    Quit = 6,
}
