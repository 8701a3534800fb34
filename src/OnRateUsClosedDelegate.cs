/// <summary>
/// Called by RateUsGame when it closes; MainMenu then builds the lobby.
/// </summary>
public delegate void OnRateUsClosedDelegate();
