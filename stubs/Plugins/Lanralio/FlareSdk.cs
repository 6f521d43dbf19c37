// Stand-in for the Flare SDK (Lanralio): its interfaces and a builder; with no native SDK here, tracking is accepted and dropped.
using System.Collections.Generic;

namespace Lanralio
{
    public interface IFlareSdk
    {
        IFlareSDKPluginContainer Plugins { get; }
        void SetPlatformUser(string platformUserId, string password);
        void TrackEvent(string eventName, Dictionary<string, object> payload);
        void TrackPlayerLevel(int playerLevel);
        void TrackTutorialCompleted();
        void TrackPurchase(double price, string currency, string itemId, int quantity);
        Dictionary<string, object> GetTrackingUserAttributes();
        bool HasNewTrackingUserAttributes();
    }

    public interface IFlareSDKPluginContainer
    {
        ISocialSystem SocialPlugin { get; }
        IPushMessagePlugin PushMessagePlugin { get; }
        IKtPlayPlugin KtPlayPlugin { get; }
    }

    public interface IFlareSDKAdapter
    {
    }

    public interface ISocialSystem
    {
    }

    public interface IPushMessagePlugin
    {
        void RequestPushPermission();
        Dictionary<string, object> ConsumeClickedPushMessageData();
    }

    public interface IKtPlayPlugin
    {
    }

    public interface IProfanityFilterPlugin
    {
    }

    /// <summary>Ordered: a level below Warn is debug logging.</summary>
    public enum LogLevel
    {
        Debug,
        Warn
    }

    public class FlareSDKDebug
    {
        public string deviceId;
        public string platformUserId;
    }

    public class FlareSdkBuilder
    {
        /// <summary>There is no native Flare SDK on this platform, so the SDK built takes the calls and sends nothing.</summary>
        public IFlareSdk Build()
        {
            return new LocalFlareSdk();
        }
    }

    internal class LocalFlareSdk : IFlareSdk, IFlareSDKPluginContainer, IPushMessagePlugin
    {
        public IFlareSDKPluginContainer Plugins { get { return this; } }
        public ISocialSystem SocialPlugin { get { return null; } }
        public IPushMessagePlugin PushMessagePlugin { get { return this; } }
        public IKtPlayPlugin KtPlayPlugin { get { return null; } }

        public void SetPlatformUser(string platformUserId, string password) { }
        public void TrackEvent(string eventName, Dictionary<string, object> payload) { }
        public void TrackPlayerLevel(int playerLevel) { }
        public void TrackTutorialCompleted() { }
        public void TrackPurchase(double price, string currency, string itemId, int quantity) { }

        public Dictionary<string, object> GetTrackingUserAttributes()
        {
            return new Dictionary<string, object>();
        }

        public bool HasNewTrackingUserAttributes()
        {
            return false;
        }

        public void RequestPushPermission() { }

        /// <summary>No push message was ever clicked here.</summary>
        public Dictionary<string, object> ConsumeClickedPushMessageData()
        {
            return new Dictionary<string, object>();
        }
    }
}
