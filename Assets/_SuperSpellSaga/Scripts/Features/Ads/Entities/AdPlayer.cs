/*
 * Plays one rewarded video for a fixed placement through the IronSource service and turns the
 * SDK's close, reward and failure callbacks into a single finished result. Play subscribes to the
 * service events and the application-pause signal. StopPlayback undoes all of that and cancels any
 * pending timers, and every finishing path runs it before raising events. A reward flag set by the
 * reward callback decides between Succeeded and NotRewarded when the ad closes. Coming back from
 * background while still playing arms a safety timeout that forces a finish, possibly with a
 * limited fallback reward from AdService.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Entities
{
    public class AdPlayer
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdPlayer));


        public readonly AdPlacementId PlacementId;

        private readonly IIronSourceSdkService service;

        /// <summary>
        /// Set by the reward callback; FinishAd reads it to choose Succeeded or NotRewarded, and
        /// HandleTimeout may set it as a fallback.
        /// </summary>
        private bool rewardVideoAd;
        /// <summary>
        /// Pending 0.25 s grace timer, started when the ad closes before the reward callback has
        /// arrived; null when none is pending.
        /// </summary>
        private TimerHandle rewardWaitTimerHandle;
        /// <summary>
        /// Safety timer armed on return from background; null when none is pending, which
        /// OnApplicationPauseChanged checks so it never arms two at once.
        /// </summary>
        private TimerHandle timeoutWaitTimerHandle;

        private const float Timeout = 3f; // Max allowed time in seconds for the service to receive one of the possible events before conforming failure.
        private const float MinPlayTime = 14.5f; // Minimum successful playback time (to detect when SDK silently failed to play an ad)
        private long playTick = 0; // Timestamp when ad is triggered to play


        public event Action OnPlaybackStarted;
        public event Action<EAdResults> OnPlaybackFinished;
        public event Action<AdPlaybackError> OnErrorOccured;

        public bool IsPlaying { get; private set; }

        public AdPlayer(IIronSourceSdkService service, AdPlacementId placementId)
        {
            this.service = service;
            PlacementId = placementId;
        }

        public bool IsPlayable => service.IsAdAvailableForPlacement(PlacementId);

        public void Play()
        {
            // Repeated calls while an ad runs are ignored, so the SDK handlers are never
            // subscribed twice.
            if (IsPlaying)
            {
                return;
            }

            LOGGER.LogInfo("PLAYING AD");
            IsPlaying = true;

            // Handlers are attached for each play and detached in StopPlayback, so an idle player
            // receives no SDK events.
            service.OnRewardedVideoAdClosed += OnAdClosed;
            service.OnRewardedVideoAdRewarded += OnVideoRewarded;
            service.OnRewardedVideoAdFailed += OnVideoFailed;

            GlobalContext.GetSignal<ApplicationPauseChangedSignal>().AddListener(OnApplicationPauseChanged);
            service.PlayAd(PlacementId);
            OnPlaybackStarted.TryInvoke();

            // Taken after PlayAd, so HandleTimeout measures elapsed time from the moment the SDK
            // was asked to show the ad.
            playTick = DateTime.UtcNow.Ticks;
        }

        private void StopPlayback()
        {
            // The pause listener is removed before the IsPlaying check, so it is detached even
            // when playback had already stopped.
            GlobalContext.GetSignal<ApplicationPauseChangedSignal>().RemoveListener(OnApplicationPauseChanged);
            if (!IsPlaying)
            {
                return;
            }
            IsPlaying = false;

            service.OnRewardedVideoAdClosed -= OnAdClosed;
            service.OnRewardedVideoAdRewarded -= OnVideoRewarded;
            service.OnRewardedVideoAdFailed -= OnVideoFailed;

            // Both timers are cancelled here, so no grace or timeout callback fires after another
            // path has already finished the ad.
            if (rewardWaitTimerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(rewardWaitTimerHandle);
                rewardWaitTimerHandle = null;
            }
            if (timeoutWaitTimerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timeoutWaitTimerHandle);
                timeoutWaitTimerHandle = null;
            }
        }

        #region CALLBACKS

        private void OnAdClosed()
        {
            // The close callback can arrive before the reward callback; waiting 0.25 s gives the
            // reward a chance to land before FinishAd reads the flag.
            if (!rewardVideoAd)
            {
                LOGGER.LogInfo($"Closed Video ad not rewarded yet, waiting 250ms");
                rewardWaitTimerHandle = GlobalContext.GetService<TimerService>().AddTimer(FinishAd, 0.25f);
            }
            else
            {
                FinishAd();
            }
        }

        private void FinishAd()
        {
            // FinishAd is reached from the close callback, the grace timer and the timeout; only
            // the first call while playing reports a result.
            if (IsPlaying)
            {
                // Stopping before raising the event means handlers already see IsPlaying false and
                // no SDK events attached.
                StopPlayback();
                LOGGER.LogInfo($"Finished Video ad for placement {PlacementId}");

                if (rewardVideoAd)
                {
                    LOGGER.LogInfo($"Video ad was watched completely, giving reward");
                    OnPlaybackFinished.TryInvoke(EAdResults.Succeeded);
                }
                else
                {
                    LOGGER.LogInfo($"Video ad did not end correctly, not giving rewards");
                    OnPlaybackFinished.TryInvoke(EAdResults.NotRewarded);
                }
            }
        }

        private void OnVideoRewarded(AdPlacementRewardInformation rewardInformation)
        {
            LOGGER.LogInfo($"Video ad rewarded for placement {PlacementId}");
            rewardVideoAd = true;
        }

        private void OnVideoFailed(AdPlaybackError error)
        { 
            if(IsPlaying)
            { 
                LOGGER.LogInfo($"Video ad failed for placement {PlacementId}, error: {error.Code} - {error.ErrorCode} - {error.Description}");
                // The raw error is reported first, then a finished event with ErrorOccured, so
                // listeners of either event learn of the failure.
                StopPlayback();
                OnErrorOccured.TryInvoke(error);
                OnPlaybackFinished.TryInvoke(EAdResults.ErrorOccured);
            }
        }

        private void OnApplicationPauseChanged(bool paused)
        {
            if (IsPlaying)
            {
                // The timeout is armed only on resume and only once; another resume signal while
                // it runs does not restart it.
                if (!paused && timeoutWaitTimerHandle == null)
                {
                    LOGGER.LogInfo($"Returned from background but ad is still playing. Setting safety timeout of {Timeout.ToString("F")}s.");
                    timeoutWaitTimerHandle = GlobalContext.GetService<TimerService>().AddTimer(HandleTimeout, Timeout);
                }
                else if (paused && timeoutWaitTimerHandle != null)
                {
                    LOGGER.LogInfo("Returning to background but timeout already running! Possibly due to system-interruption. Killing timeout until app focused again.");
                    // Going back to background cancels the pending timeout until the next resume
                    // arms a fresh one.
                    GlobalContext.GetService<TimerService>().RemoveTimer(timeoutWaitTimerHandle);
                    timeoutWaitTimerHandle = null;
                }
            }
        }

        /// <summary>
        /// Elapsed time minus the 3 s timeout estimates how long the ad played before the app
        /// returned. For example, 20 s since Play gives 17 s, which is at least 14.5 s, so a reward
        /// is forced. The counter in AdService is consumed only when no real reward was received,
        /// and only if it still has one left.
        /// </summary>
        private void HandleTimeout()
        {
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutWaitTimerHandle);

            // Create the illusion of reward if the minimum time passed
            if(TimeSpan.FromTicks(DateTime.UtcNow.Ticks - playTick).TotalSeconds - Timeout >= MinPlayTime)
            {
                // Force reward once
                rewardVideoAd = rewardVideoAd || GlobalContext.GetService<AdService>().TryConsumeErrorHandleReward();
            }

            LOGGER.LogError($"Video Ad timeout ({Timeout.ToString("F")}s) triggered! Forcing FinishAd {(rewardVideoAd ? "with reward" : "without reward")}");
            FinishAd();
        }
        #endregion
    }
}
