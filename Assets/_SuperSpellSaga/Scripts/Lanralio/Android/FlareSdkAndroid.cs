using Lanralio.Adapters;
using Lanralio.MiniJSON;
using System.Collections.Generic;

namespace Lanralio.Android
{
    using UnityEngine;
    using System.Runtime.InteropServices;

    public static class AndroidJavaObjectExtension
    {
        /// <summary>
        /// The Java UnityPlayer class handle is created once, when this type is first used, and is
        /// shared by every call.
        /// </summary>
        private static readonly AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        public static void CallOnUiThread(this AndroidJavaObject self, string methodName, params object[] args)
        {
            // The activity handle is released once the runnable is posted. The runnable runs later
            // on the Android UI thread, so these calls return before the Java method runs and
            // cannot return its result.
            using (var currentActivity = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Unity has its own UI thread as well as Android. To run code in the android thread we need to call runOnUiThread()
                // There is a common pattern how this is done with anonymous Java class AndroidJavaRunnable.
                currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    self.Call(methodName, args);
                }));
            }
        }
    }

    public class FlareSdkAndroid : FlareSDKAdapterContainer, IFlareSdk
    {
        public FlareSdkAndroid()
        {
        }

        private AndroidJavaObject flareSdkInstance;
        private FlareSDKPluginContainerAndroid plugins;

        private AndroidJavaObject FlareSdk
        {
            get
            {
                // The Java SDK object is read from its static field only on first use. Every later
                // call and every plugin shares that one handle.
                if (flareSdkInstance == null)
                {
                    var sdk = new AndroidJavaClass("com.lanralio.sdk.FlareSDKApplication");
                    flareSdkInstance = sdk.GetStatic<AndroidJavaObject>("sdk");
                }

                return flareSdkInstance;
            }
        }

        [System.Obsolete("This has been deprecated with version 1.6.0. Use LogLevel instead")]
        public override bool DebugLogging
        {
            // Any level ordered below Warn counts as debug logging.
            get { return LogLevel < LogLevel.Warn; }
        }

        /// <summary>
        /// Warn applies until SetLogLevel is called.
        /// </summary>
        private LogLevel logLevel = LogLevel.Warn;
        public override LogLevel LogLevel { get { return logLevel; } }

        public void SetDebugLogging(bool debugLoggingEnabled)
        {
            // Passing false sets Warn, not whatever level was active before.
            SetLogLevel(debugLoggingEnabled ? LogLevel.Debug : LogLevel.Warn);
        }

        public void SetLogLevel(LogLevel newLogLevel)
        {
            // The C# value changes at once, so adapter Log calls see it before the native side is
            // updated on the UI thread.
            logLevel = newLogLevel;
            FlareSdk.CallOnUiThread("setLogLevel", (int)logLevel);
        }

        public IFlareSDKPluginContainer Plugins
        {
            get
            {
                // The plugin container is built once and wraps the same Java SDK handle.
                return this.plugins ?? (this.plugins = new FlareSDKPluginContainerAndroid(FlareSdk));
            }
        }

        /// <summary>
        /// Gets the social system.
        /// </summary>
        /// <value>The social system.</value>
        [System.Obsolete("This has been deprecated, use plugins.SocialSystem instead")]
        public ISocialSystem SocialSystem
        {
            get { return Plugins.SocialPlugin; }
        }

        /// <summary>
        /// Gets the push message plugin.
        /// </summary>
        /// <value>The PushMessagePlugin.</value>
        [System.Obsolete("This has been deprecated, use plugins.PushMessagePlugin instead")]
        public IPushMessagePlugin PushMessagePlugin
        {
            get { return Plugins.PushMessagePlugin; }
        }

        /// <summary>
        /// Gets the kt play plugin.
        /// </summary>
        /// <value>The kt play plugin</value>
        [System.Obsolete("This has been deprecated, use plugins.KtPlayPlugin instead")]
        public IKtPlayPlugin KtPlayPlugin
        {
            get { return Plugins.KtPlayPlugin; }
        }

        /// <summary>
        /// Starts a user session.
        /// </summary>
        /// <param name="platformUserId">The platform user id</param>
        /// <param name="password">Optional password</param>
        public void SetPlatformUser(string platformUserId, string password)
        {
            FlareSdk.CallOnUiThread("setPlatformUser", platformUserId, password);
        }

        /// <summary>
        /// Sets the user identifier of the current user.
        /// </summary>
        /// <param name="gameUserId">Game user identifier.</param>
        public void SetGameUserId(string gameUserId)
        {
            FlareSdk.CallOnUiThread("setGameUserId", gameUserId);
        }

        /// <summary>
        /// Tracks a generic event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="payload">Payload.</param>
        public void TrackEvent(string eventName, Dictionary<string, object> payload)
        {
            // The payload crosses the bridge as a JSON string. A null payload is serialized as
            // well rather than skipped.
            FlareSdk.CallOnUiThread("trackEvent", eventName, Json.Serialize(payload));
        }

        /// <summary>
        /// Tracks a change of the player level.
        /// </summary>
        /// <param name="playerLevel">Player level.</param>
        public void TrackPlayerLevel(int playerLevel)
        {
            FlareSdk.CallOnUiThread("trackPlayerLevel", playerLevel);
        }

        /// <summary>
        /// Track the progress in the tutorial.
        /// </summary>
        /// <param name="stepName">Step name.</param>
        public void TrackTutorialStep(string stepName)
        {
            FlareSdk.CallOnUiThread("trackTutorialStep", stepName);
        }

        /// <summary>
        /// Track the completion of the tutorial.
        /// </summary>
        public void TrackTutorialCompleted()
        {
            FlareSdk.CallOnUiThread("trackTutorialCompleted");
        }

        /// <summary>
        /// Track a purchase. For android a receipt from the Google IAP has to be sent through `validateReceipt`.
        /// Read the receipt data according to https://developer.apple.com/documentation/storekit/in-app_purchase/original_api_for_in-app_purchase/validating_receipts_with_the_app_store
        /// </summary>
        /// <param name="price">Price in subunits (cents) of the currency.</param>
        /// <param name="currency">Currency</param>
        /// <param name="itemId">Item id.</param>
        /// <param name="quantity">Quantity.</param>
        public void TrackPurchase(double price, string currency, string itemId, int quantity)
        {
            // Per the parameter docs, price is in currency subunits, so 4.99 USD is passed as 499.
            FlareSdk.CallOnUiThread("trackPurchase", price, currency, itemId, quantity);
        }

        /// <summary>
        /// Simpler version of the <code>TrackPurchase</code> function for Android.
        /// </summary>
        /// <param name="isoCurrencyCode">The local 3-Letter Currency code in ISO 4217 format. Example: "USD"</param>
        /// <param name="receipt">Receipt as returned after Google IAP processed a purchase.</param>
        /// <param name="signature">Signature as returned after Google IAP processed a purchase.</param>
        public void ValidateReceipt(string isoCurrencyCode, string receipt, string signature)
        {
            FlareSdk.CallOnUiThread("validateReceipt", isoCurrencyCode, receipt, signature);
        }

        /// <summary>
        /// This function will return user attributes as a nested dictionary like
        /// {
        ///     "device":{
        ///                 "id":"ASDFASDFASDFASDFASD"
        ///              },
        ///     "flarefoundation":{
        ///                           "id":"ASDFASDFSADFSADFSAD"
        ///                       },
        /// }
        /// </summary>
        /// <returns>Nested structure of user data</returns>
        public Dictionary<string,object> GetTrackingUserAttributes()
        {
            // This runs synchronously on the calling thread, unlike the tracking calls. The result
            // is null when the JSON top level is not an object.
            string json = FlareSdk.Call<string>("getTrackingUserAttributes");
            return Json.Deserialize(json) as Dictionary<string, object>;
        }

        /// <summary>
        /// Indicate if new user attributes are available.
        /// </summary>
        /// <returns>`true` if there is new user attributes.</returns>
        public bool HasNewTrackingUserAttributes()
        {
            // This is a synchronous call and is not queued to the UI thread.
            return FlareSdk.Call<bool>("hasNewTrackingUserAttributes");
        }

        /// <summary>
        /// Returns the current version of the FlareSdk
        /// </summary>
        /// <returns>The SDK version string.</returns>
        public string SdkVersion()
        {
            return FlareSdk.Call<string>("sdkVersion");
        }

        /// <summary>
        /// Returns debug information of the SDK
        /// </summary>
        /// <returns>The debug information.</returns>
        public FlareSDKDebug GetDebugInformation()
        {
            // Only deviceId and platformUserId are copied out of the Java object.
            var debugInformationAndroidJavaObject = FlareSdk.Call<AndroidJavaObject>("getDebugInformation");
            return new FlareSDKDebug
            {
                deviceId = debugInformationAndroidJavaObject.Get<string>("deviceId"),
                platformUserId = debugInformationAndroidJavaObject.Get<string>("platformUserId")
            };
        }
    }

    public class FlareSDKPluginContainerAndroid : IFlareSDKPluginContainer
    {
        private AndroidJavaObject flareSdk;

        private ISocialSystem socialPlugin;
        private IPushMessagePlugin pushMessagePlugin;
        private IKtPlayPlugin ktPlayPlugin;
        private IProfanityFilterPlugin profanityFilterPlugin;

        public FlareSDKPluginContainerAndroid(AndroidJavaObject flareSdk)
        {
            this.flareSdk = flareSdk;
        }

        public ISocialSystem SocialPlugin
        {
            get
            {
                // Each plugin is created on first access. Its constructor performs the Java
                // lookup, and the wrapper is reused afterwards.
                return this.socialPlugin ?? (this.socialPlugin = new SocialSystemAndroid(flareSdk));
            }
        }

        public IPushMessagePlugin PushMessagePlugin
        {
            get
            {
                return this.pushMessagePlugin ?? (this.pushMessagePlugin = new PushMessagePluginAndroid(flareSdk));
            }
        }

        public IKtPlayPlugin KtPlayPlugin
        {
            get
            {
                return this.ktPlayPlugin ?? (this.ktPlayPlugin = new KtPlayPluginAndroid(flareSdk));
            }
        }

        public IProfanityFilterPlugin ProfanityFilterPlugin
        {
            get
            {
                return this.profanityFilterPlugin ?? (this.profanityFilterPlugin = new ProfanityFilterPluginAndroid(flareSdk));
            }
        }
    }

    /// <summary>
    /// Android socialsystem.
    /// </summary>
    public class SocialSystemAndroid : ISocialSystem
    {
        private readonly AndroidJavaObject socialSystem;

        public SocialSystemAndroid(AndroidJavaObject flareSdk)
        {
            // The Java social system handle is fetched once here and reused by every call.
            socialSystem = flareSdk.Call<AndroidJavaObject>("getSocialSystem");
        }

        /// <summary>
        /// Opens a social site in the corresponding deeplink or in the app store on android.
        /// </summary>
        /// <returns><c>true</c>, if social page was opened, <c>false</c> otherwise.</returns>
        /// <param name="type">Type.</param>
        /// <param name="pageId">Page identifier.</param>
        public bool OpenSocialPage(string type, string pageId)
        {
            return socialSystem.Call<bool>("openSocialPage", type, pageId);
        }

        /// <summary>
        /// Shares the link with description.
        /// </summary>
        /// <param name="link">Link.</param>
        /// <param name="description">Description.</param>
        public void ShareLinkWithDescription(string link, string description)
        {
            socialSystem.Call("shareLinkWithDescription", link, description);
        }
    }

    /// <summary>
    /// Android push message plugin.
    /// </summary>
    public class PushMessagePluginAndroid : IPushMessagePlugin
    {
        private readonly AndroidJavaObject pushMessagePlugin;

        public PushMessagePluginAndroid(AndroidJavaObject flareSdk)
        {
            // The Java push plugin handle is fetched once here.
            pushMessagePlugin = flareSdk.Call<AndroidJavaObject>("getPushMessagePlugin");
        }

        /// <summary>
        /// Sets the push messages token.
        /// </summary>
        /// <value>The push messages token.</value>
        public string PushMessagesToken
        {
            set
            {
                pushMessagePlugin.Call("setPushMessagesToken", value);
            }
        }

        /// <summary>
        /// Sets the device instance id.
        /// </summary>
        /// <value>The device instance id.</value>
        public string DeviceInstanceId
        {
            set
            {
                pushMessagePlugin.Call("setDeviceId", value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether push messaging is enabled.
        /// </summary>
        /// <value><c>true</c> if push messaging is enabled; otherwise, <c>false</c>.</value>
        public bool IsPushMessagingEnabled
        {
            get
            {
                return pushMessagePlugin.Call<bool>("isPushMessagingEnabled");
            }
        }

        public void RequestPushPermission() {}

        public void SendDeliveredFeedback(IDictionary<string, string> userData)
        {
            // Feedback data crosses the bridge as a JSON string.
            var userDataJson = Json.Serialize(userData);
            pushMessagePlugin.Call("sendDeliveredFeedback", userDataJson);
        }

        public void SendSelectedFeedback(IDictionary<string, string> userData)
        {
            var userDataJson = Json.Serialize(userData);
            pushMessagePlugin.Call("sendSelectedFeedback", userDataJson);
        }

        public Dictionary<string, object> ConsumeClickedPushMessageData()
        {
            // json as i couldnt find out how to return a Map in the android plugin :(
            string jsonPayload = pushMessagePlugin.Call<string>("consumeClickedPushMessageDataAsJson");
            // A missing or empty payload returns an empty dictionary, so callers get a non-null
            // result when no message was clicked.
            if (string.IsNullOrEmpty(jsonPayload))
            {
                return new Dictionary<string, object>();
            }

            // A payload whose top level is not a JSON object still yields null.
            return Json.Deserialize(jsonPayload) as Dictionary<string, object>;
        }
    }

    /// <summary>
    /// Android KTPlay plugin.
    /// </summary>
    public class KtPlayPluginAndroid : IKtPlayPlugin
    {
        private readonly AndroidJavaObject ktPlayPlugin;

        public KtPlayPluginAndroid(AndroidJavaObject flareSdk)
        {
            // The Java KTPlay plugin handle is fetched once here.
            ktPlayPlugin = flareSdk.Call<AndroidJavaObject>("getKtPlayPlugin");
        }

        /// <summary>
        /// Sets the user region for KTPlay server.
        /// </summary>
        /// <param name="region">Region.</param>
        public bool SetRegion(string region)
        {
            return ktPlayPlugin.Call<bool>("setRegion", region);
        }
    }

    /// <summary>
    /// Android profanity filter plugin.
    /// </summary>
    public class ProfanityFilterPluginAndroid : IProfanityFilterPlugin
    {
        private readonly AndroidJavaObject profanityFilterPlugin;

        public ProfanityFilterPluginAndroid(AndroidJavaObject flareSdk)
        {
            var plugins = flareSdk.Call<AndroidJavaObject>("getPlugins");
            // This plugin is reached through getPlugins, unlike the others, which come straight
            // from the SDK object.
            profanityFilterPlugin = plugins.Call<AndroidJavaObject>("getProfanityFilterPlugin");
        }

        /// <summary>
        /// Sets the language for profanity filter. Overwrites language setting of phone if set.
        /// </summary>
        /// <param name="language">language to be set.</param>
        public void SetDisplayLanguage(string language)
        {
            profanityFilterPlugin.Call("setDisplayLanguage", language);
        }

        /// <summary>
        /// Checks if a phrase contains any word of the blacklist.
        /// </summary>
        /// <param name="word">The phrase.</param>
        public bool IsBlacklisted(string word)
        {
            return profanityFilterPlugin.Call<bool>("isBlacklisted", word);
        }
    }
}
