using UnityEngine;
using SeltaRia.Core;

/// <summary>
/// Application-wide identifiers, read through Instance from Resources/Settings/ApplicationSettings.
/// </summary>
[CreateAssetMenu(menuName = "Settings/" + "Application Settings")]
public class ApplicationSettings : ScriptableObject, ISettings
{
    public const string ResourcePath = "Settings/ApplicationSettings";

    /// <summary>
    /// Android bundle id, also the AppsFlyer app id.
    /// </summary>
    public string androidBoudle;

    /// <summary>
    /// Where NewsReader reads the latest version: an http(s) URL, or a file path (relative to the
    /// player's profile folder).
    /// </summary>
    public string latestVersionSource;

    public static ApplicationSettings Instance => Resources.Load<ApplicationSettings>(ResourcePath);
}
