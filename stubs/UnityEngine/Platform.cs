// Stand-in for Unity's Time, Input, KeyCode, Screen, Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.Now; } }
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get { return Engine.Frame; } }
    }

    public enum KeyCode
    {
        F4 = 285
    }

    public static class Input
    {
        internal static bool _mouseHeld, _mouseDown;
        internal static Vector3 _mousePos;
        internal static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 ever reports pressed in this stub; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static Vector3 mousePosition { get { return _mousePos; } }

        internal static void EndFrame() { _mouseDown = false; _keysDown.Clear(); }

        internal static void Clear() { EndFrame(); _mouseHeld = false; _mousePos = Vector3.zero; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920x1080 here, unlike Unity, which reports the real window
        /// size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>
        /// This stub returns a fixed string rather than the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static string persistentDataPath { get { return _persistentDataPath; } internal set { _persistentDataPath = value; } }

        /// <summary>
        /// This stub only prints the URL, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public static class Debug
    {
        // The Player runs as a development build; a test may set false to play a release build.
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store _store;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Store Data
        {
            get
            {
                if (_store != null) return _store;
                try { _store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
                catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return _store ??= new Store();
            }
        }

        internal static void Reload() { _store = null; }

        private static void Remove(string key) { Data.Ints.Remove(key); Data.Strings.Remove(key); }

        /// <summary>
        /// Each setter writes the file at once here, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
