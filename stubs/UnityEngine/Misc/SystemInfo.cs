// Stand-in for the Unity engine: SystemInfo, QualitySettings, StackTraceUtility, ColorUtility and Gizmos (draws nothing).
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unity takes this identifier from the platform; here it comes from an environment
                // variable, or else is the hex SHA-1 of the machine name, a slash and the user
                // name.
                string v = Environment.GetEnvironmentVariable("UNITY_DEVICE_UNIQUE_IDENTIFIER");
                if (!string.IsNullOrEmpty(v)) return v;
                using (SHA1 sha = SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in hash) sb.Append(b.ToString("x2"));
                    return sb.ToString();
                }
            }
        }

        public static string deviceName { get { return Setting("UNITY_DEVICE_NAME", Environment.MachineName); } }
        public static string deviceModel { get { return Setting("UNITY_DEVICE_MODEL", "PC"); } }
        public static string operatingSystem { get { return Setting("UNITY_OPERATING_SYSTEM", Environment.OSVersion.ToString()); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public sealed class QualitySettings
    {
        /// <summary>
        /// Quality levels are fixed at these six names, starting at index 3, whereas Unity takes
        /// them from the project's quality settings.
        /// </summary>
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_Level = 3;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
    }

    public class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }

        public static string ExtractStringFromException(object exception)
        {
            Exception e = exception as Exception;
            if (e == null) return exception == null ? string.Empty : exception.ToString();
            return e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
        }
    }

    public class ColorUtility
    {
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }

        private static readonly string[] s_Names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
        private static readonly uint[] s_Values = { 0xFF0000FF, 0x00FFFFFF, 0x0000FFFF, 0x0000A0FF, 0xADD8E6FF, 0x800080FF, 0xFFFF00FF, 0x00FF00FF, 0xFF00FFFF, 0xFFFFFFFF, 0xC0C0C0FF, 0x808080FF, 0x000000FF, 0xFFA500FF, 0xA52A2AFF, 0x800000FF, 0x008000FF, 0x808000FF, 0x000080FF, 0x008080FF, 0x00FFFFFF, 0xFF00FFFF };
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        /// <summary>
        /// Gizmo calls draw nothing here; Unity draws them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
