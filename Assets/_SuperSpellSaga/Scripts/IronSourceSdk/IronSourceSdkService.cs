/*
 * Wraps the IronSource rewarded video SDK. It waits for the first UserLoadedSignal, then sets the
 * user id, initializes the rewarded video ad unit, gives consent and hooks the SDK's static
 * rewarded-video events, which it re-raises as its own events with placement and error objects
 * wrapped in plain types. Availability checks and ad plays are reported through AdRequestedSignal
 * and AdPlayedSignal. Application pause changes are forwarded to the SDK from construction on.
 * Dispose removes both signal listeners and the SDK event handlers.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using System;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.IronSourceSdk
{
    public class IronSourceSdkService : IDisposable, IIronSourceSdkService, IService
    {
		private const string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(IronSourceSdkService));

        #region Public events
        public event Action OnRewardedVideoAdOpened;
        public event Action OnRewardedVideoAdClosed;
        public event Action OnRewardedVideoAdStarted;
        public event Action OnRewardedVideoAdEnded;
        public event Action<bool> OnRewardedVideoAvailabilityChanged;
        public event Action<AdPlacementRewardInformation> OnRewardedVideoAdRewarded;		
		public event Action<AdPlaybackError> OnRewardedVideoAdFailed;
        #endregion

        /// <summary>
        /// Set only at the very end of Init. Until a user has loaded, IsAdAvailableForPlacement
        /// returns false without asking the SDK anything.
        /// </summary>
        private bool isInitialized;

		public IronSourceSdkService()
        {
			// OnPlayerLoaded also removes itself, so the SDK is initialized from the first loaded
			// user only.
			GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnPlayerLoaded);
			GlobalContext.GetSignal<ApplicationPauseChangedSignal>().AddListener(OnApplicationPauseChanged);
		}

		/// <summary>
		/// Indicates whether a rewarded video is available for a specific placement.
		/// Other APIs function as expected even if isRewardedVideoAvailable() returns false, but the behavior suggested in the documentation is to not present ad entry points to the user at such times.
		/// Once a showRewardedVideo API is invoked, the rewarded video placement is capped and will not provide an ad opportunity until after the configured capping period.
		/// The ad experience will resume as normal once the capping period elapses.
		/// </summary>
		public bool IsAdAvailableForPlacement(AdPlacementId placementId)
        {
            // A request is dispatched on every call, but a fill only when an ad can be shown, so
            // the two signals count requests against fills. For example, three checks with one ad
            // ready give three requests and one fill.
            GlobalContext.GetSignal<AdRequestedSignal>().Dispatch(placementId, AdViewAction.request);            
            // Short-circuits, so neither SDK call is made before Init. The placement is named to
            // the SDK by the enum value's ToString text.
            bool adAvailalbe = isInitialized                                
                                && IronSource.Agent.isRewardedVideoAvailable()
                                && !IronSource.Agent.isRewardedVideoPlacementCapped(placementId.ToString());
            if(adAvailalbe)
            {
                GlobalContext.GetSignal<AdRequestedSignal>().Dispatch(placementId, AdViewAction.fill);
            }
            return adAvailalbe;
        }

		public void PlayAd(AdPlacementId placementId)
        {
			// The played signal goes out before showRewardedVideo, so it is reported even when the
			// show then fails through OnRewardedVideoAdFailed.
			GlobalContext.GetSignal<AdPlayedSignal>().Dispatch(placementId, AdViewAction.played);
			IronSource.Agent.showRewardedVideo(placementId.ToString());
		}

		
		/// <summary>
		/// Runs from OnPlayerLoaded. The user id reaches the SDK before init, and isInitialized is
		/// raised only after every rewarded-video handler is attached.
		/// </summary>
		private void Init(string userId)
		{            
            LOGGER.LogInfo("Initializing IronSource for User {0}", userId);
			IronSource.Agent.setUserId(userId);
			IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.setConsent(true);
            //Add RewardedVideo Delegates
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            isInitialized = true;
		}		
		
		/// <summary>
		/// These handlers only forward SDK callbacks to the public events via TryInvoke. The
		/// rewarded and failed handlers build a new wrapper object for each callback.
		/// </summary>
		void RewardedVideoAvailabilityChangedEvent(bool adAvailable)
        {
            OnRewardedVideoAvailabilityChanged.TryInvoke(adAvailable);
        }
        void RewardedVideoAdStartedEvent()
        {
            OnRewardedVideoAdStarted.TryInvoke();
        }
        void RewardedVideoAdOpenedEvent()
        {
			OnRewardedVideoAdOpened.TryInvoke();
        }
        void RewardedVideoAdEndedEvent()
        {
			OnRewardedVideoAdEnded.TryInvoke();
        }
        void RewardedVideoAdClosedEvent()
        {
			OnRewardedVideoAdClosed.TryInvoke();
        }
        void RewardedVideoAdShowFailedEvent(IronSourceError error)
        {
            OnRewardedVideoAdFailed.TryInvoke(new AdPlaybackError(error));
        }
        void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
			OnRewardedVideoAdRewarded.TryInvoke(new AdPlacementRewardInformation(placement));
		}

        /// <summary>
        /// Safe to call even if Init never ran, because unsubscribing a delegate that is not
        /// attached to an event does nothing.
        /// </summary>
        public void Dispose()
        {
			GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerLoaded);
			GlobalContext.GetSignal<ApplicationPauseChangedSignal>().RemoveListener(OnApplicationPauseChanged);
			IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
            IronSourceEvents.onRewardedVideoAdStartedEvent -= RewardedVideoAdStartedEvent;
            IronSourceEvents.onRewardedVideoAdEndedEvent -= RewardedVideoAdEndedEvent;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent -= RewardedVideoAvailabilityChangedEvent;
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
        }        								

		/// <summary>
		/// Unsubscribes before initializing, so a second UserLoadedSignal cannot run Init again.
		/// The player id is passed to the SDK as its string form.
		/// </summary>
		private void OnPlayerLoaded(User profile)
        {
			GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerLoaded);
			Init(profile.PlayerId.ToString());			
		}		

        /// <summary>
        /// Every pause and resume is forwarded, including those that arrive before Init.
        /// </summary>
        private void OnApplicationPauseChanged(bool paused)
        {
            IronSource.Agent.onApplicationPause(paused);
        }
    }
}
