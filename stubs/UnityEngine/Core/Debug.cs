// Stand-in for the Unity engine: Debug (logs go to the console) and the log types.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class Debug
    {
        private static readonly object s_Lock = new object();
        [ThreadStatic] private static bool s_InLogCallback;

        private static readonly ILogger s_Logger = new Logger(new DebugLogHandler());

        public static ILogger unityLogger { get { return s_Logger; } }
        [Obsolete("Debug.logger is obsolete. Please use Debug.unityLogger instead (UnityUpgradable) -> unityLogger")]
        public static ILogger logger { get { return s_Logger; } }
        /// <summary>
        /// This is always true; in Unity it is false in a player built without the Development
        /// Build option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        /// <summary>
        /// The context object is never used here; in the Unity Editor it lets a click on the
        /// console entry highlight that object.
        /// </summary>
        internal static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            string prefix;
            switch (type)
            {
                case LogType.Warning: prefix = "[Warning] "; break;
                case LogType.Error: prefix = "[Error] "; break;
                case LogType.Assert: prefix = "[Assert] "; break;
                case LogType.Exception: prefix = "[Exception] "; break;
                default: prefix = "[Log] "; break;
            }
            lock (s_Lock)
            {
                Console.Out.WriteLine(prefix + text);
                Console.Out.Flush();
            }
            if (s_InLogCallback) return;
            s_InLogCallback = true;
            // The callback's stackTrace is empty except for exceptions, where it repeats the
            // message text; Unity passes the captured stack trace.
            try { Application.RaiseLog(text, type == LogType.Exception ? text : string.Empty, type); }
            finally { s_InLogCallback = false; }
        }

        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args), context); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), context); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args), context); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }
        public static void LogAssertion(object message) { Write(LogType.Assert, message, null); }
        public static void LogAssertion(object message, Object context) { Write(LogType.Assert, message, context); }
        public static void LogAssertionFormat(string format, params object[] args) { Write(LogType.Assert, string.Format(format, args), null); }

        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message, null); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, message, context); }
        [Conditional("UNITY_ASSERTIONS")]
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Write(LogType.Assert, string.Format(format, args), null); }

        /// <summary>
        /// The DrawLine and DrawRay overloads are empty; Unity draws these lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// This does nothing; in the Unity Editor it pauses play mode.
        /// </summary>
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
}
