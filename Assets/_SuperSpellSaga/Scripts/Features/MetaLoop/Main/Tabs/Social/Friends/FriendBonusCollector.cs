/*
 * Runs one friend-bonus collection: it sends the backend request, shows the rewards dialog while
 * the request is in flight, and afterwards plays the currency fly-in from a fixed screen position.
 * Collect must be called first. It pauses the currency auto-update and opens a RewardsDialog whose
 * promise chains OnRewardReceived on success and OnFailed on error. It also gives the dialog
 * OnPresentationFinished to run when the presentation ends. OnRewardReceived stores the reward
 * that OnPresentationFinished reads later, and OnPresentationFinished resumes the auto-update.
 */
using System;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.Native;
using UnityUtilities.Extensions;
using Assets._SuperSpellSaga.Scripts.Extensions;
using CONTEXT = GameUtilities.Communication.Registries.impl.GlobalContext;
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Social.Friends
{
    public class FriendBonusCollector
    {
        private event Action OnRewardShown;

        private readonly Vector2 spawnPosition;
        private Reward receivedReward;

        public FriendBonusCollector(Vector2 spawnPosition)
        {
            this.spawnPosition = spawnPosition;
        }

        public void Collect(Action showRewardCallback = null)
        {
            // Assigned, not added, so a second Collect call on the same instance replaces the
            // earlier callback.
            OnRewardShown = showRewardCallback;

            // Paused here and resumed at the end of OnPresentationFinished, with this instance
            // passed as the sender both times.
            CONTEXT.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

            // The backend request is sent while this context is being built, before the dialog
            // opens.
            RewardsDialogContext dialogContext = new RewardsDialogContext
            {
                IntroSetup = new RewardIntroSetup(EConditionType.FRIENDBONUS_REWARD),
                PresentationFinishedCallback = OnPresentationFinished,
                RewardPromise = CollectFriendBonusBackendRequest.SendRequest(false)
                                                                  .Then(OnRewardReceived)
                                                                  .Catch(OnFailed)
            };

            CONTEXT.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(dialogContext);
        }

        private void OnRewardReceived(Reward reward)
        {
            receivedReward = reward;
            // Listeners such as FriendBonusWidget refresh from this signal as soon as the backend
            // answers, before the dialog presentation ends.
            CONTEXT.GetSignal<FriendBonusCollectedSignal>().Dispatch(reward);
        }

        private void OnPresentationFinished()
        {
            // The caller's callback runs before the animation is built. receivedReward is read
            // below, so OnRewardReceived must have run by this point.
            OnRewardShown.TryInvoke();
            CurrencyAnimationData currencyAnimationData = CurrencyAnimationData.CreateFlow(spawnPosition);

            // Only currencies with a positive reward amount are animated. The value passed on is
            // the player's new balance from NewProfileState, not the amount just won.
            if (receivedReward.GetRewardAmount(ERewardType.SOFT_CURRENCY) > 0)
            {
                int softCurrency = receivedReward.NewProfileState.GetCurrencyAmount(ERewardType.SOFT_CURRENCY);
                currencyAnimationData.Add(ERewardType.SOFT_CURRENCY, softCurrency, isPositive: true);
            }

            if (receivedReward.GetRewardAmount(ERewardType.HARD_CURRENCY) > 0)
            {
                int hardCurrency = receivedReward.NewProfileState.GetCurrencyAmount(ERewardType.HARD_CURRENCY);
                currencyAnimationData.Add(ERewardType.HARD_CURRENCY, hardCurrency, isPositive: true);
            }

            CONTEXT.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(currencyAnimationData);
            CONTEXT.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
        }

        private void OnFailed(Exception exception)
        {
            // Forwards the exception, tagged with the request type, to whatever listens for failed
            // backend requests.
            CONTEXT.GetSignal<BackendRequestFailedSignal>().Dispatch<CollectFriendBonusBackendRequest>(exception);
        }
    }
}
