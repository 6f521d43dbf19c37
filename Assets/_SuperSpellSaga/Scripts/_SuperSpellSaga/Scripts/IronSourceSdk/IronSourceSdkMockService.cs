using System;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using UnityUtilities.Communication.Signals.impl;

namespace _SuperSpellSaga.Scripts.IronSourceSdk
{
    /// <summary>
    /// Editor replacement for IronSourceSdkService, driven by AdDebugger: availability and rewards
    /// follow the static flags, and an error code dispatched on ThrowErrorSignal fails the ad.
    /// </summary>
    public class IronSourceSdkMockService : IIronSourceSdkService
    {
        public static bool AreAdsAvailable;
        public static bool AreAdsRewarded;
        public static readonly Signal<int> ThrowErrorSignal = new Signal<int>();

        public event Action OnRewardedVideoAdOpened;
        public event Action OnRewardedVideoAdClosed;
        public event Action<AdPlacementRewardInformation> OnRewardedVideoAdRewarded;
        public event Action<AdPlaybackError> OnRewardedVideoAdFailed;
        public event Action OnRewardedVideoAdStarted;
        public event Action OnRewardedVideoAdEnded;
        public event Action<bool> OnRewardedVideoAvailabilityChanged;

        public IronSourceSdkMockService()
        {
            ThrowErrorSignal.AddListener(OnErrorThrown);
        }

        public bool IsAdAvailableForPlacement(AdPlacementId placementId)
        {
            return AreAdsAvailable;
        }

        /// <summary>
        /// The mock ad plays through at once; the reward, if any, comes before the close.
        /// </summary>
        public void PlayAd(AdPlacementId placementId)
        {
            OnRewardedVideoAdOpened?.Invoke();
            OnRewardedVideoAdStarted?.Invoke();
            OnRewardedVideoAdEnded?.Invoke();
            if (AreAdsRewarded)
            {
                OnRewardedVideoAdRewarded?.Invoke(new AdPlacementRewardInformation { PlacementId = placementId.ToString() });
            }
            OnRewardedVideoAdClosed?.Invoke();
        }

        private void OnErrorThrown(int errorCode)
        {
            OnRewardedVideoAdFailed?.Invoke(new AdPlaybackError(new IronSourceError(errorCode, "Mock error " + errorCode)));
        }
    }
}
