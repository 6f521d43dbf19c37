/*
 * Schedules periodic refreshes of the player's ad offers, creates AdPlayer instances bound to the
 * IronSource service, and counts fallback rewards. One TimerService timer calls OnUpdateAdTimer.
 * That method either schedules the next check from the cached user profile or sends a backend
 * request when offers are missing or incomplete. User-update signals and request completion come
 * back through UpdateAdService, which restarts the timer with a doubling delay. Presenters can
 * pause refreshing through AdUpdatingEnabled, and Dispose stops the timer and detaches both signal
 * listeners.
 */
using System;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Ads;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Services
{
    public class AdService : IService, IDisposable
    {
        public const int RequiredSkipPremiumScore = 10;

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AdService));

        private readonly IIronSourceSdkService ironSourceService;

        private TimerHandle adUpdateTimer;
        private bool isUserLoaded;
        private float lastProfileUpdateTime = 0;
        /// <summary>
        /// Base delay in seconds for update-driven refreshes; doubled after each one and reset to 1
        /// when a timer check finds complete offers.
        /// </summary>
        private float profileUpdateDelay = 1f;

        /// <summary>
        /// Fallback rewards left for AdPlayer's timeout path; ResetErrorRewards sets it to 2.
        /// </summary>
        private int errorHandles;

        public readonly AnchoredBool AdUpdatingEnabled;

        private Action<EAdResults> adCallback;



        public AdService(IIronSourceSdkService ironSourceService)
        {
            this.ironSourceService = ironSourceService;
            AdUpdatingEnabled = new AnchoredBool(true);

            GlobalContext.GetSignal<UserUpdatedSignal>().AddListener(OnProfileUpdatedSignal);
            GlobalContext.GetSignal<UserLoadedSignal>()
                .AddListenerOnce(OnPlayerProfileLoaded);

            // The first check runs 5 s after construction.
            StartAddUpdateTimer(5);
            ResetErrorRewards();
        }

        private void OnPlayerProfileLoaded(User profile)
        {
            isUserLoaded = true;
        }

        public float GetQuestAdBonus()
        {
            return 0.1f;
        }

        private void OnProfileUpdatedSignal(User obj)
        {
            UpdateAdService();
        }

        private void UpdateAdService()
        {
            // Waits whatever remains of the current delay since the last update. For example, a
            // delay of 4 with the last update 1.5 s ago gives (int)2.5 = 2 s. A negative remainder
            // is clamped to 0 by StartAddUpdateTimer.
            StartAddUpdateTimer((int) (profileUpdateDelay - (Time.time - lastProfileUpdateTime)));
           
            // Doubling spaces out repeated update-driven refreshes. OnUpdateAdTimer resets it to 1
            // once offers look complete.
            profileUpdateDelay *= 2f;
            lastProfileUpdateTime = Time.time;
        }

        #region IService

        public void Dispose()
        {
            StopTimer();
            GlobalContext.GetSignal<UserUpdatedSignal>().RemoveListener(OnProfileUpdatedSignal);
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerProfileLoaded);
        }

        private void StopTimer()
        {
            if (adUpdateTimer != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(adUpdateTimer);
                adUpdateTimer = null;
            }
        }

        private void OnUpdateAdTimer()
        {
            // Each run drops the handle and schedules a new timer, except when a backend request
            // takes over scheduling.
            StopTimer();
            // Checks again every second while updating is disabled, the user is not loaded, the
            // profile is null or the tutorial value is negative.
            int nextUpdateTime = 1;

            User cachedProfile = GlobalContext.GetModel<IGameState>().User;
            if (AdUpdatingEnabled && isUserLoaded && cachedProfile != null && cachedProfile.TutorialProgress.Value >= 0)
            {
                // 86400 s caps the wait at one day; the ad chest time can shorten it.
                nextUpdateTime = 86400;
                nextUpdateTime = Math.Min(cachedProfile.NextAdChestTimeLeft.Value, nextUpdateTime);

                if (cachedProfile.AdOffers.Offers.Count >= 2)
                {
                    // The gap between the first two offers' TimeLeft pads each candidate. For
                    // example, 100 and 40 give a difference of 60 and candidates 220 and 160, so
                    // the next check is in 160 s unless the chest is due sooner.
                    int difference = Math.Abs(cachedProfile.AdOffers.Offers[0].TimeLeft - cachedProfile.AdOffers.Offers[1].TimeLeft);
                    foreach (AdOffer offer in cachedProfile.AdOffers.Offers)
                    {
                        if (offer.Reward != null)
                        {
                            nextUpdateTime = Math.Min(offer.TimeLeft + (difference * 2), nextUpdateTime);
                        }
                        else
                        {
                            // An offer without a reward forces a request; later offers pass
                            // through Math.Min and only lower the value, so it stays at or below
                            // 0.
                            nextUpdateTime = -1;
                        }
                    }
                }
                else
                {
                    nextUpdateTime = -1;
                }
                
                // This path restarts no timer; the request's success or failure calls
                // UpdateAdService, which schedules the next check.
                bool isRequestOngoing = nextUpdateTime <= 0;
                if (isRequestOngoing)
                {
                    UpdateAdRewardsBackendRequest.SendRequest()
                        .Then(UpdateAdService)
                        .Catch(OnAdUpdateRequestFailed);
                    return;
                }

                // Offers look complete, so update-driven refreshes return to the 1 s base delay.
                profileUpdateDelay = 1f;
            }
            StartAddUpdateTimer(nextUpdateTime);
        }

        private void StartAddUpdateTimer(int nextUpdateTime)
        {
            // Negative waits are clamped to 0 before the timer is added.
            adUpdateTimer = GlobalContext.GetService<TimerService>().AddTimer(OnUpdateAdTimer, Math.Max(nextUpdateTime, 0));
        }

        #endregion

        private void OnAdUpdateRequestFailed(Exception ex)
        {
            // Only these two exception types are logged, but every failure reschedules through
            // UpdateAdService.
            if (ex is NullReferenceException || ex is IndexOutOfRangeException)
            {
                LOGGER.LogException("FinishMatch - Lost", ex);
                
            }
            UpdateAdService();
        }

        public bool AreAdsAvailable(AdPlacementId placementId)
        {
            return ironSourceService.IsAdAvailableForPlacement(placementId);
        }

        public bool IsAdWatchingRequired()
        {
            return true;
        }

        public void ResetErrorRewards()
        {
            errorHandles = 2;
        }
        /// <summary>
        /// Decrements before testing, so starting from 2 it returns true twice, then false, with
        /// the counter going negative.
        /// </summary>
        public bool TryConsumeErrorHandleReward()
        {
            errorHandles--;
            return errorHandles >= 0;
        }

        public AdPlayer CreatePlayer(AdPlacementId placementId)
        {
            return new AdPlayer(ironSourceService, placementId);
        }
    }
}
