// Stand-in for the Unity engine: SystemInfo, QualitySettings, StackTraceUtility and ColorUtility.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
    public enum OperatingSystemFamily { Other = 0, MacOSX = 1, Windows = 2, Linux = 3 }

    public sealed class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        private static string Setting(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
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
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Setting("UNITY_OPERATING_SYSTEM", Environment.OSVersion.ToString()); } }
        public static OperatingSystemFamily operatingSystemFamily { get { return OperatingSystemFamily.Linux; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return "x86_64"; } }
        public static int processorFrequency { get { return 0; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "n/a"; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsShaderLevel { get { return 50; } }
        public static int maxTextureSize { get { return 16384; } }
        public static bool supportsVibration { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static float batteryLevel { get { return -1f; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public enum BatteryStatus { Unknown = 0, Charging = 1, Discharging = 2, NotCharging = 3, Full = 4 }

    public sealed class QualitySettings
    {
        private static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int s_Level = 3;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(s_Level + 1); }
        public static void DecreaseLevel() { SetQualityLevel(s_Level - 1); }
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static float shadowDistance { get; set; } = 40f;
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }
    }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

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
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }

        private static readonly string[] s_Names = { "red", "cyan", "blue", "darkblue", "lightblue", "purple", "yellow", "lime", "fuchsia", "white", "silver", "grey", "black", "orange", "brown", "maroon", "green", "olive", "navy", "teal", "aqua", "magenta" };
        private static readonly uint[] s_Values = { 0xFF0000FF, 0x00FFFFFF, 0x0000FFFF, 0x0000A0FF, 0xADD8E6FF, 0x800080FF, 0xFFFF00FF, 0x00FF00FF, 0xFF00FFFF, 0xFFFFFFFF, 0xC0C0C0FF, 0x808080FF, 0x000000FF, 0xFFA500FF, 0xA52A2AFF, 0x800000FF, 0x008000FF, 0x808000FF, 0x000080FF, 0x008080FF, 0x00FFFFFF, 0xFF00FFFF };

        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(1f, 1f, 1f, 1f);
            if (string.IsNullOrEmpty(htmlString)) return false;
            uint v;
            if (htmlString[0] != '#')
            {
                int i = Array.IndexOf(s_Names, htmlString.ToLowerInvariant());
                if (i < 0) return false;
                v = s_Values[i];
            }
            else
            {
                string hex = htmlString.Substring(1);
                if (hex.Length == 3 || hex.Length == 4)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (char ch in hex) sb.Append(ch).Append(ch);
                    hex = sb.ToString();
                }
                if (hex.Length == 6) hex += "FF";
                if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v)) return false;
            }
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }

    public delegate void AndroidJavaRunnable();

    public sealed class Handheld
    {
        public static void Vibrate() { }
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}
