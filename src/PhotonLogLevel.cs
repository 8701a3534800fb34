/// <summary>
/// Possible log levels, controls how much information is logged in the client.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>
    /// Logs only errors
    /// </summary>
    ErrorsOnly,
    /// <summary>
    /// Logs errors and info
    /// </summary>
    Informational,
    /// <summary>
    /// Logs errors, info and debug
    /// </summary>
    Full
}
