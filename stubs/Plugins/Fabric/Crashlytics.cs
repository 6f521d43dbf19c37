// Stand-in for Fabric Crashlytics: crash reporting; every call is accepted and dropped.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message) { }

        public static void RecordCustomException(string name, string reason, string stackTraceString) { }

        public static void SetKeyValue(string key, string value) { }

        public static void SetUserIdentifier(string identifier) { }

        /// <summary>Meant to test crash reports; there is no reporter here, so nothing happens.</summary>
        public static void Crash() { }
    }
}
