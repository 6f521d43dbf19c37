// Stand-in for the Unity engine: Application (values from environment settings, Quit flags the player loop).
using System;
using System.IO;

namespace UnityEngine
{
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
        public static bool isFocused { get; internal set; } = true;
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string version { get { return Setting("UNITY_APP_VERSION", "1.0.0"); } }
        public static string productName { get { return Setting("UNITY_PRODUCT_NAME", "SuperSpellSaga"); } }
        public static string identifier { get { return Setting("UNITY_APP_IDENTIFIER", "com.company.superspellsaga"); } }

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
        public static string streamingAssetsPath { get { return Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); } }

        public static void Quit()
        {
            QuitInternal();
        }

        public static void Quit(int exitCode)
        {
            // The exit code is ignored, so this does just what Quit() does; a Unity player uses it
            // as the process exit code.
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
        }

        // Called by Engine.Quit after the OnApplicationQuit messages.
        internal static void RaiseQuitting()
        {
            if (quitting == null) return;
            try { quitting(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void OpenURL(string url)
        {
            // The URL is only logged; Unity hands it to the operating system, which opens it in
            // the default browser or handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
        }

        internal static void RaiseFocusChanged(bool focus)
        {
            isFocused = focus;
            if (focusChanged != null) focusChanged(focus);
        }
    }
}
