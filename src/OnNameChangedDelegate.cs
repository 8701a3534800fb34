/// <summary>
/// Called by EnterNameDialog once the player's name is stored.
/// </summary>
public delegate void OnNameChangedDelegate();
