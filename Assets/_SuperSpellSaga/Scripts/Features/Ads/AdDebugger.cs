/*
 * Editor test harness whose public methods are exposed as inspector buttons through
 * ExposeToEditor; each one starts an ad flow or pushes inspector values into shared state. WatchAd
 * runs an AdPresenter and asks it to hide HideDelay seconds after playback ends. WatchRewardedAd
 * gives an AdRewardPresenter a factory that sends a "getReward" cheat request and returns a
 * promise; RewardDelay resolves that promise only once both the backend reward and the HideDelay
 * timer have arrived. WatchQuestAd runs a QuestAdBonusPresenter on the first active quest reward.
 * The remaining buttons write into static fields of IronSourceSdkMockService or the game state, or
 * dispatch signals.
 */
using System;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;
using Object = UnityEngine.Object;
using RSG;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using _SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;

// ReSharper disable once CheckNamespace
namespace Assets._SuperSpellSaga.Scripts.Features.Ads
{
    public class AdDebugger : MonoBehaviour
    {
        public AdPlacementId PlacementId;
        public EConditionType RewardType;
        /// <summary>
        /// Seconds handed to TimerService: in WatchAd it delays RequestHide after playback, and in
        /// WatchRewardedAd it is the minimum wait before the reward promise may resolve.
        /// </summary>
        public float HideDelay;
        public bool AnimatedHide = true;

        /// <summary>
        /// These values take effect only when the matching button method copies them into
        /// IronSourceSdkMockService or the user model; editing them alone changes nothing.
        /// </summary>
        public bool AdsAvailable;
        public bool AdsRewarded;
        public int PremiumScore;
        public ErrorCodes ErrorCode;

        [ExposeToEditor("Watch ad")]
        public void WatchAd()
        {
            AdPresenter presenter = new AdPresenter(PlacementId);
            presenter.AnimatedHide = AnimatedHide;
            presenter.OnPlaybackFinished += (result) =>
            {
                Debug.Log("DEBUGGER:: Playback finished: " + result);
                // The hide request is deferred, not sent at once, so the presenter stays open for
                // HideDelay seconds after the result is logged.
                GlobalContext.GetService<TimerService>().AddTimer(() => { presenter.RequestHide(); }, HideDelay);
            };
            presenter.OnDone += () => Debug.Log("PAAAAAAARTY TIME!");
            presenter.StartPresentation();
        }

        [ExposeToEditor("Watch rewarded ad")]
        public void WatchRewardedAd()
        {

            AdRewardPresenter presenter = new AdRewardPresenter(PlacementId, ()=>
            {
                // The request callback does not resolve this promise directly; it goes through
                // RewardDelay, so a fast backend reply is still held until the timer has fired.
                Promise<Reward> rewardPromise = new Promise<Reward>();
                RewardDelay delayer = new RewardDelay(rewardPromise);

                GlobalContext.GetService<TimerService>().AddTimer(() => { delayer.OnTimerFinished(); }, HideDelay);

                // The handle is taken before the request is sent and is later passed to
                // HandleBackendReward together with the result.
                UserUpdateHandle userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
                CheatBackendRequest.SendRequest<BackendRewardResult>("getReward").Then((rewardResult) =>
                {
                    var received = BackendResponseHandler.HandleBackendReward(userUpdateHandle, EConditionType.AD_OFFER, rewardResult);
                    delayer.OnRewardReceived(received);
                }).Catch(ex =>
                {
                    // A failed request rejects at once, without waiting for the timer, and
                    // RewardDelay is then never told about a reward.
                    rewardPromise.Reject(ex);
                });
                return rewardPromise;
            });
            presenter.OnDone += (result, reward) => Debug.Log("PResenter done: " + result);
            presenter.Start();
        }

        [ExposeToEditor("Watch quest ad")]
        public void WatchQuestAd()
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            // Takes the first map slot that has an active reward with the QUEST condition; Find
            // returns null when there is none, which leads to the warning branch.
            MapSlot quest = gameState.User.MapSlots.Find(slot => slot.HasActiveMapReward() && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST);
            if (quest != null)
            {
                QuestAdBonusPresenter presenter = new QuestAdBonusPresenter(quest.ActiveMapReward);
                presenter.OnFinished += (result) => Debug.Log("Finished - BonusApplied = " + result);
                presenter.Start();
            }
            else
            {
                Debug.LogWarning("NO QUEST!");
            }
        }

        [ExposeToEditor("Update ad availability")]
        public void UpdateAdAvailability()
        {
            IronSourceSdkMockService.AreAdsAvailable = AdsAvailable;
        }

        [ExposeToEditor("Update ad rewards")]
        public void UpdateAdRewards()
        {
            IronSourceSdkMockService.AreAdsRewarded = AdsRewarded;
        }

        [ExposeToEditor("Update premium score")]
        public void IAmPremium()
        {
            IGameState gameState = GlobalContext.GetModel<IGameState>();
            gameState.User.PremiumScore.Value = PremiumScore;
        }

        [ExposeToEditor("Throw error")]
        public void ThrowError()
        {
            // The enum is cast to its int value, so choosing DailyCap dispatches 526.
            IronSourceSdkMockService.ThrowErrorSignal.Dispatch((int)ErrorCode);
        }

        [ExposeToEditor("Trigger profile update")]
        public void TriggerProfileUpdate()
        {
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(GlobalContext.GetModel<IGameState>().User);
        }

        private void OnAdFinished(EAdResults result)
        {
            Debug.Log("Ad finished: " + result);
        }

        /// <summary>
        /// Joins two events that can arrive in either order. If the timer fires first, Check sees a
        /// null reward and waits; when the reward arrives, Check sees both and resolves. A null
        /// reward from the backend leaves the promise pending.
        /// </summary>
        private class RewardDelay
        {
            private Reward reward = null;
            private bool finishedDelay = false;

            private readonly Promise<Reward> promise;

            public RewardDelay(Promise<Reward> promise)
            {
                this.promise = promise;
            }

            public void OnTimerFinished()
            {
                finishedDelay = true;
                Check();
            }

            public void OnRewardReceived(Reward reward)
            {
                this.reward = reward;
                Check();
            }

            private void Check()
            {
                if(reward != null && finishedDelay)
                {
                    promise.Resolve(reward);
                }
            }
        }

        /// <summary>
        /// The numeric values are the error codes that ThrowError sends through the mock service's
        /// signal.
        /// </summary>
        public enum ErrorCodes : int
        {
            NoInternet = 520,
            LimitReached = 524,
            DailyCap = 526
        }
    }
}
