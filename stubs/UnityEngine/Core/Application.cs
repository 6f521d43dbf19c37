// Stand-in for the Unity engine: Application (values from environment settings, Quit flags the player loop).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum ApplicationInstallMode
    {
        Unknown = 0,
        Store = 1,
        DeveloperBuild = 2,
        Adhoc = 3,
        Enterprise = 4,
        Editor = 5
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static event Action<bool> focusChanged;

        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        private static string s_PersistentDataPath;

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isBatchMode { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isConsolePlatform { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static ApplicationInstallMode installMode { get { return ApplicationInstallMode.DeveloperBuild; } }

        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                string v = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                if (!string.IsNullOrEmpty(v) && Enum.TryParse(v, true, out p)) return p;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string version { get { return Setting("UNITY_APP_VERSION", "1.0.0"); } }
        public static string unityVersion { get { return "2018.4.0f1"; } }
        public static string productName { get { return Setting("UNITY_PRODUCT_NAME", "SuperSpellSaga"); } }
        public static string companyName { get { return Setting("UNITY_COMPANY_NAME", "Company"); } }
        public static string identifier { get { return Setting("UNITY_APP_IDENTIFIER", "com.company.superspellsaga"); } }
        [Obsolete("bundleIdentifier is deprecated. Please use identifier instead.")]
        public static string bundleIdentifier { get { return identifier; } }
        public static string cloudProjectId { get { return string.Empty; } }
        public static string buildGUID { get { return string.Empty; } }
        public static bool genuine { get { return true; } }
        public static bool genuineCheckAvailable { get { return false; } }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "unity-standin", "persistent"));
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Setting("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(Path.GetTempPath(), "unity-standin", "cache"));
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string dataPath { get { return Setting("UNITY_DATA_PATH", AppContext.BaseDirectory); } }
        public static string streamingAssetsPath { get { return Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); } }
        public static string absoluteURL { get { return string.Empty; } }

        public static void Quit()
        {
            QuitInternal();
        }

        public static void Quit(int exitCode)
        {
            QuitInternal();
        }

        private static void QuitInternal()
        {
            if (wantsToQuit != null)
            {
                foreach (Func<bool> f in wantsToQuit.GetInvocationList())
                {
                    if (!f()) return;
                }
            }
            Engine.QuitRequested = true;
            if (quitting != null) quitting();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
        }

        internal static void RaiseLowMemory() { if (lowMemory != null) lowMemory(); }
        internal static void RaiseFocusChanged(bool focus) { if (focusChanged != null) focusChanged(focus); }
    }
}
