/// <summary>
/// Raised by IPlayerDataService.playerDataBinding whenever the player's data changed.
/// </summary>
public delegate void PlayerDataHandler();
