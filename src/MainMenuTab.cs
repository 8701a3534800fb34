/// <summary>
/// The main menu's tabs; the current one is kept in IPlayerDataService.MainMenuTab.
/// </summary>
public enum MainMenuTab
{
    Lobby,
    Hangar,
    Shop,
    Mastery,
    News,
    InfoUpgrade,
}
