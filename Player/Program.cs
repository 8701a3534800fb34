// The start: plays Unity's part for the game's scripts. It registers the scene table, loads scene 0
// (PRELOADER), runs the frame loop and reads host commands from standard input until its end.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        var dataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        for (var i = 0; i < args.Length - 1; i++)
            if (args[i] == "--data") dataPath = args[i + 1];

        Start(dataPath);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            Execute(line);
        return 0;
    }

    /// <summary>
    /// Fresh host on the given player profile folder, scene table registered, PRELOADER loaded and
    /// its first frame run.
    /// </summary>
    public static void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        EngineHost.Reset(dataPath);
        Scenes.Register();
        SceneManager.LoadScene((int)SceneIDType.PRELOADER);
        EngineHost.Run(0.1f);
    }

    /// <summary>
    /// One command of the Player's language: show, tap, drag, type, key, network, wait, quit.
    /// </summary>
    public static void Execute(string line)
    {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        try
        {
            Run(parts);
        }
        catch (Exception e) when (e is InvalidOperationException || e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(parts[0] + ": " + e.Message);
        }
    }

    private static void Run(string[] parts)
    {
        switch (parts[0])
        {
            case "show":
                Console.WriteLine("== screen at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s ==");
                Console.Write(EngineHost.Dump());
                return;
            case "tap":
                EngineHost.Tap(parts[1]);
                break;
            case "drag":
                EngineHost.Drag(parts[1], parts[2]);
                break;
            case "type":
                EngineHost.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                break;
            case "key":
                EngineHost.Key(parts[1]);
                break;
            case "network":
                if (parts[1] == "off") PhotonNetwork.SimulateConnectionLost();
                else PhotonNetwork.SimulateConnectionRestored();
                break;
            case "wait":
                EngineHost.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                return;
            case "quit":
                EngineHost.QuitRequested = true;
                return;
            default:
                Console.WriteLine("unknown command: " + parts[0]);
                return;
        }
        EngineHost.Run(0.5f);
    }
}
