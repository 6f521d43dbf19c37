// Stand-in for the Adjust SDK (com.adjust.sdk): attribution and event tracking; accepted and dropped, no device ids exist here.
using System;

namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static void start(AdjustConfig adjustConfig) { }

        public static void trackEvent(AdjustEvent adjustEvent) { }

        /// <summary>No Adjust id is ever given out here.</summary>
        public static string getAdid()
        {
            return null;
        }

        /// <summary>There is no Google Play services ad id on this platform: the answer is null.</summary>
        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            if (onDeviceIdsRead != null) onDeviceIdsRead(null);
        }
    }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            AppToken = appToken;
            Environment = environment;
        }

        public string AppToken { get; private set; }

        public AdjustEnvironment Environment { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel) { }

        public void setLogDelegate(Action<string> logDelegate) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            EventToken = eventToken;
        }

        public string EventToken { get; private set; }
    }

    public enum AdjustLogLevel
    {
        Error
    }
}
