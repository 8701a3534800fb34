using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using SeltaRia.Attributes;
using SeltaRia.Core;

/// <summary>
/// Checks whether this build is the latest: reads the latest version from the file or URL that
/// ApplicationSettings.latestVersionSource names (a relative path is a file in the player's profile
/// folder) and compares it with Application.version. Nothing found leaves the version unknown.
/// </summary>
public class NewsReader : Service
{
    public enum CurrentVersionType
    {
        unknown,
        actual,
        earlier,
    }

    [Inject] private ApplicationSettings _applicationSettings;

    public static CurrentVersionType CurrentVersionValid;

    /// <summary>
    /// Raised once the latest version has been read.
    /// </summary>
    public static Action<CurrentVersionType> VersionDownloaded;

    public override void run()
    {
        CurrentVersionValid = CurrentVersionType.unknown;
        base.run();
        if (!string.IsNullOrEmpty(_applicationSettings.latestVersionSource))
            StartCoroutine(download(_applicationSettings.latestVersionSource));
    }

    private IEnumerator download(string source)
    {
        Task<string> task = source.StartsWith("http://") || source.StartsWith("https://")
            ? new HttpClient().GetStringAsync(source)
            : File.ReadAllTextAsync(Path.Combine(Application.persistentDataPath, source));
        while (!task.IsCompleted)
            yield return null;
        if (task.IsFaulted || !Version.TryParse(task.Result.Trim(), out var latest)
            || !Version.TryParse(Application.version, out var current))
            yield break;

        CurrentVersionValid = current < latest ? CurrentVersionType.earlier : CurrentVersionType.actual;
        VersionDownloaded?.Invoke(CurrentVersionValid);
    }
}
