// Stand-in for Unity's Screen, Application, Debug, SystemInfo and their enums (RuntimePlatform, SystemLanguage,
// ScreenOrientation, SleepTimeout, NetworkReachability). Stand-in only: Screen.SetResolution changes the size
// (default 1920x1080, dpi 326); Application.SetPersistentDataPath / SetSystemLanguage / SetInternetReachability,
// Application.OpenedURLs; Debug.Enabled (false silences Log/LogWarning/LogError output).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }


    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        static ScreenOrientation s_Orientation = ScreenOrientation.AutoRotation;
        public static int width => s_Width;
        public static int height => s_Height;
        public static float dpi { get; private set; } = 326f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>Follows the size (landscape when wider) unless set to a fixed orientation.</summary>
        public static ScreenOrientation orientation
        {
            get => s_Orientation != ScreenOrientation.AutoRotation && s_Orientation != ScreenOrientation.Unknown ? s_Orientation
                : s_Width >= s_Height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            set => s_Orientation = value;
        }
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        internal static void Reset() { s_Width = 1920; s_Height = 1080; dpi = 326f; s_Orientation = ScreenOrientation.AutoRotation; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class Application
    {
        static string s_DataPath;
        /// <summary>
        /// Always Android in this stub, whatever the host machine, while Unity reports the platform
        /// the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// The version, identifier and product name are fixed strings here, while Unity reads them
        /// from the player settings.
        /// </summary>
        public static string version => "1.0";
        public static string identifier => "com.game.cats";
        public static string productName => "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; private set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null) Directory.CreateDirectory(s_DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId));
                return s_DataPath;
            }
        }
        /// <summary>Stand-in only: URLs passed to OpenURL, oldest first.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>
        /// Unlike Unity, nothing is opened: the URL is only recorded in OpenedURLs.
        /// </summary>
        public static void OpenURL(string url) => OpenedURLs.Add(url);

        /// <summary>Stand-in only.</summary>
        public static void SetPersistentDataPath(string path) { Directory.CreateDirectory(path); s_DataPath = path; PlayerPrefs.ResetMemory(false); }
        /// <summary>Stand-in only: the device language.</summary>
        public static void SetSystemLanguage(SystemLanguage language) => systemLanguage = language;
        /// <summary>Stand-in only: whether the device is online.</summary>
        public static void SetInternetReachability(NetworkReachability reachability) => internetReachability = reachability;
        internal static void Reset()
        {
            OpenedURLs.Clear(); systemLanguage = SystemLanguage.English; targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AudioListener.volume = 1f; AudioListener.pause = false; TouchScreenKeyboard.Reset();
        }
        internal static void Log(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The device model and operating system are fixed strings here, not read from the machine
        /// as Unity does.
        /// </summary>
        public static string deviceModel => "StandIn Phone";
        public static string operatingSystem => "Android OS 10 / API-29";
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        /// <summary>Stand-in only: false silences the console output (messages still reach logMessageReceived).</summary>
        public static bool Enabled = true;

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Application.Log(text, "", type);
            if (!Enabled) return;
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }
}

namespace UnityEngine.iOS
{
    /// <summary>Stand-in for Unity's iOS device API: there is no store review sheet here.</summary>
    public static class Device
    {
        /// <summary>
        /// Always returns false and shows no prompt, on every platform.
        /// </summary>
        public static bool RequestStoreReview() => false;
    }
}
