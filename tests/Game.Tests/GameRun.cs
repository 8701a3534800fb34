using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game as the Player does, on a fresh profile folder, and captures what it prints.
/// </summary>
public sealed class GameRun : IDisposable
{
    private readonly StringWriter _console = new StringWriter();
    private readonly TextWriter _oldConsole = Console.Out;

    public string ProfilePath { get; }

    public GameRun(string profilePath = null)
    {
        ProfilePath = profilePath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Console.SetOut(_console);
        // A new process: the session's rate-us count starts again.
        typeof(RateUsGame).GetField("_count", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        typeof(RateUsGame).GetField("_appVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, "");
        Program.Start(ProfilePath);
    }

    /// <summary>
    /// A second run of the program on the same profile.
    /// </summary>
    public GameRun Restart()
    {
        Dispose();
        return new GameRun(ProfilePath);
    }

    public string Output => _console.ToString();

    public int Scene => SceneManager.GetActiveScene().buildIndex;

    public string Show() => EngineHost.Dump();

    public GameRun Do(params string[] commands)
    {
        foreach (var command in commands) Program.Execute(command);
        return this;
    }

    public void Dispose() => Console.SetOut(_oldConsole);
}
