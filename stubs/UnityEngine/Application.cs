// Stand-in for the Unity engine (UnityEngine): Application, Screen, SleepTimeout, SystemInfo, Handheld, Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;
        /// <summary>Env var GAME_DATA_PATH, else a folder in the temp directory; a test may set it (PlayerPrefs then re-load).</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
            set => dataPath = value;
        }
        public static string version => Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static readonly List<string> OpenedUrls = new List<string>();
        public static int QuitCount { get; private set; }

        public static void OpenURL(string url) { lock (OpenedUrls) OpenedUrls.Add(url); }
        public static void Quit()
        {
            QuitCount++;
            PlayerPrefs.Save();
            Lifecycle.Broadcast("OnApplicationQuit", null, false);
        }

        internal static void Reset()
        {
            dataPath = null;
            OpenedUrls.Clear();
            QuitCount = 0;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>Env var GAME_DEVICE_ID, else an id kept in persistentDataPath/device-id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                var file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        /// <summary>Every line logged (stand-in only), e.g. "Error: …".</summary>
        public static readonly List<string> Lines = new List<string>();

        static void Write(string prefix, object message)
        {
            var text = prefix + message;
            lock (Lines) Lines.Add(text);
            Console.WriteLine(text);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);

        internal static void Reset() { lock (Lines) Lines.Clear(); }
    }
}
