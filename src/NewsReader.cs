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
        // A fresh start forgets what an earlier run found.
        CurrentVersionValid = CurrentVersionType.unknown;
        VersionDownloaded = null;
        base.run();

        var source = _applicationSettings.latestVersionSource ?? string.Empty;
        var file = Path.Combine(Application.persistentDataPath, source);
        if (source.StartsWith("http://") || source.StartsWith("https://"))
            StartCoroutine(download(new HttpClient().GetStringAsync(source)));
        else if (File.Exists(file))
            report(File.ReadAllText(file));
    }

    private IEnumerator download(Task<string> request)
    {
        while (!request.IsCompleted)
            yield return null;
        if (request.IsCompletedSuccessfully)
            report(request.Result);
    }

    private static void report(string latestVersion)
    {
        if (!Version.TryParse(latestVersion.Trim(), out var latest) || !Version.TryParse(Application.version, out var current))
            return;

        CurrentVersionValid = current < latest ? CurrentVersionType.earlier : CurrentVersionType.actual;
        VersionDownloaded?.Invoke(CurrentVersionValid);
    }
}
