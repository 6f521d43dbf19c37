using GameUtilities.Communication.Services.api;
using System;

namespace Assets._SuperSpellSaga.Scripts.IronSourceSdk
{
    /// <summary>
    /// This service provides a contract for the IronSource rewarded ad SDK wrapper component.
    /// </summary>
    public interface IIronSourceSdkService : IService
    {
        /// <summary>
        /// Called when an ad is being presented to the user.
        /// </summary>
        event Action OnRewardedVideoAdOpened;

        /// <summary>
        /// Called when the ad has been closed and control returned to the game environment from the IAB ad.
        /// </summary>
        event Action OnRewardedVideoAdClosed;

        /// <summary>
        /// Called when sufficient rewardable stimulus is provided during ad playback.
        /// </summary>
        event Action<AdPlacementRewardInformation> OnRewardedVideoAdRewarded;

        /// <summary>
        /// Called when video playback has failed.
        /// </summary>
        event Action<AdPlaybackError> OnRewardedVideoAdFailed;

        
        /// <summary>
        /// The playback start, end and availability events have no documented contract. Do not
        /// assume they fire in any order relative to the open, close and reward events.
        /// </summary>
        event Action OnRewardedVideoAdStarted;

        event Action OnRewardedVideoAdEnded;
        /// <summary>
        /// The argument is true when a rewarded video becomes available and false when none is
        /// available.
        /// </summary>
        event Action<bool> OnRewardedVideoAvailabilityChanged;

        /// <summary>
        /// Determines whether an ad is available for the given ad placement.
        /// </summary>
        /// <param name="placementId">The placement identifier.</param>
        /// <returns></returns>
        bool IsAdAvailableForPlacement( AdPlacementId placementId );

        /// <summary>
        /// Plays an ad for the given placement id.
        /// </summary>
        /// <param name="placementId">The placement identifier.</param>
        void PlayAd( AdPlacementId placementId );
    }
}
