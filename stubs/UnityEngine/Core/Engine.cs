// Stand-in for Unity's Time, Screen, SystemInfo, Application, Debug and PlayerPrefs, answering from the device settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float levelStart;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount => frameCount;
        public static float timeSinceLevelLoad => time - levelStart;
        /// <summary>
        /// Fixed at 0.02 with no setter in this stub, unlike Unity, where fixedDeltaTime can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            time += dt;
        }
    }

    public static class Screen
    {
        public static int width => Size(0);
        public static int height => Size(1);
        /// <summary>
        /// Always Portrait in this stub, unlike Unity, where the orientation follows the device and
        /// can be set.
        /// </summary>
        public static ScreenOrientation orientation => ScreenOrientation.Portrait;
        static int Size(int i) => int.Parse(Settings.Get("DEVICE_SCREEN", "1080x1920").Split('x')[i]);
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => Settings.Flag("DEVICE_GYRO", true);
        public static string deviceModel => "StandIn Phone";
        public static string deviceName => "<unknown>";
        public static string operatingSystem => "Android OS API-" + Settings.Get("DEVICE_API_LEVEL", "26") + " (stand-in)";
    }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        // Settable by the start (the app losing and regaining focus).
        public static bool isFocused { get; set; } = true;
        public static StackTraceLogType stackTraceLogType { get; set; } = StackTraceLogType.ScriptOnly;
        public static string streamingAssetsPath => Settings.Get("PLAYER_STREAMING_ASSETS", Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));

        public static string persistentDataPath =>
            Directory.CreateDirectory(Settings.Get("PLAYER_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "player-data"))).FullName;

        public static NetworkReachability internetReachability =>
            Settings.Flag("DEVICE_NETWORK", true) ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Only prints the URL in this stub; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("activity: open url " + url);
    }

    public static class Debug
    {
        public static bool isDebugBuild => Settings.Flag("DEVICE_DEBUG_BUILD", false);
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("error: " + exception);
    }

    // Kept in PlayerPrefs.json under persistentDataPath, written on every change; values carry a type letter.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Prefs => _prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        static string Get(string key, char type) => Prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(1) : null;

        static void Set(string key, char type, string value)
        {
            Prefs[key] = type + value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_prefs));
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        /// <summary>
        /// Does nothing in this stub because every Set already writes the file; Unity writes
        /// PlayerPrefs to disk on Save or on quit.
        /// </summary>
        public static void Save() { }
    }
}
