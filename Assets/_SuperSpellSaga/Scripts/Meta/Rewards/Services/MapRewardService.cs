/*
 * Handles collecting a map reward and speeding up a quest through backend requests, then reports
 * the outcome through GlobalContext signals. CollectMapReward dispatches MapRewardRequestedSignal
 * and sends the collect request; on success it calls OnRewardCollected, and on failure it
 * dispatches BackendRequestFailedSignal. SpeedUpQuest first checks hard currency locally, sends
 * the speed-up request, and on success zeroes the timer and routes to OnRewardCollected as a
 * premium collect. Both methods clear the owner's ActiveMapReward right after sending, before any
 * response arrives. GetQuestSupportBonus sums the support-slot bonuses of the assigned heroes with
 * an optional ad bonus.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services {
    using System;
    using Meta.Map;
    using Features.Ads;
    using Features.Ads.Services;
    using Features.ErrorHandling;
    using Features.LocalPlayer.Models;
    using Features.LocalPlayer.Signals;
    using Features.MetaLoop.PlayerProfile;
    using Meta.Quests.Signals;
    using Network.Requests;
    using Network.Signals;
    using _SuperSpellSaga.Scripts.Meta.Quests.VOs;
    using GameUtilities.Communication.Services.api;
    using Constants;
    using global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
    using RSG;
    using UISystem.Signals;
    using GameUtilities.Communication.Registries.impl;

    public class MapRewardService : IService {

        #region Public methods

        public float GetQuestSupportBonus(MapReward quest) {
            float supportBonus = 0;
            // Starts at index 1, so the hero in slot 0 adds no bonus. With slots [A, B at level 2,
            // null], only B's level-2 bonus counts.
            for (int i = 1; i < quest.AssignedHeroes.Count; i++) {
                var assignedHero = quest.AssignedHeroes[i];
                if (assignedHero != null)
                    supportBonus += SuperSpellTypes.GetSupportSlotBonus((int) assignedHero.Level);
            }

            // Any positive BonusCounter adds the ad bonus once, whatever its size.
            if (quest.BonusCounter > 0)
                supportBonus += GlobalContext.GetService<AdService>().GetQuestAdBonus();
            return supportBonus;
        }

        public IPromise<Reward> CollectMapReward(MapReward reward, bool showIndicator = false) {
            // A null reward is rejected before any signal is dispatched or any request is sent.
            if (reward == null) {
                return Promise<Reward>.Rejected(new ArgumentNullException("reward"));
            }

            GlobalContext.GetSignal<MapRewardRequestedSignal>().Dispatch(reward);

            var promise = CollectMapRewardBackendRequest.SendRequest(reward.Owner, showIndicator)
                    .Then(result => {
                        OnRewardCollected(reward, result, false);
                    })
                    .Catch(OnFailed);

            // Runs as soon as the request is sent, whether it later succeeds or fails.
            reward.Owner.ActiveMapReward = null;
            return promise;
        }

        public IPromise<Reward> SpeedUpQuest(MapReward quest, int hardCurrencyCost) {
            var playerProfile = GlobalContext.GetModel<IGameState>().User;
            // The request is sent only when ValidateSubstract accepts the cost; otherwise the
            // caller receives a promise rejected with "Not enough hard currency!".
            if (playerProfile.HardCurrency.ValidateSubstract(hardCurrencyCost)) {
                var promise = QuestSpeedUpBackendRequest.SendRequest(quest.Owner, hardCurrencyCost)
                    .Then(reward => {
                        // The remaining time is captured before it is zeroed, so that
                        // QuestSpeededUpSignal can report it.
                        int lastTime = quest.TimeLeft;

                        quest.TimeLeft = 0;

                        GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(playerProfile);
                        GlobalContext.GetSignal<MapRewardRequestedSignal>().Dispatch(quest);

                        GlobalContext.GetService<MapRewardService>().OnRewardCollected(quest, reward, true, hardCurrencyCost);

                        GlobalContext.GetSignal<QuestSpeededUpSignal>().Dispatch(quest, hardCurrencyCost, lastTime);
                    })
                    .Catch(ex => {
                        GlobalContext.GetService<ErrorService>().ShowError(ErrorCodes.OutOfSync, ex);
                    });

                quest.Owner.ActiveMapReward = null;
                return promise;
            }

            return Promise<Reward>.Rejected(new Exception("Not enough hard currency!"));
        }

        /// <summary>
        /// Shared by the plain collect path and the speed-up path. Dispatch order: slot updated,
        /// collection result, a quest-finished achievement update only when the definition has
        /// QuestDetails, user updated, and finally the map transition for the reward.
        /// </summary>
        public void OnRewardCollected(MapReward mapReward, Reward reward, bool premiumCollect, int hardCurrencySpent = 0) {
            GlobalContext.GetSignal<MapSlotUpdatedSignal>().Dispatch(mapReward.Owner);
            GlobalContext.GetSignal<MapSlotRewardCollectedSignal>().Dispatch(new MapSlotCollectionResult(mapReward, reward, hardCurrencySpent, premiumCollect));

            if (mapReward.RewardDefinition?.QuestDetails != null) {
                GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(EPlayerStatTypes.QuestFinished);
            }
            
            var user = GlobalContext.GetModel<IGameState>().User;
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
            GlobalContext.GetSignal<ScheduleRewardMapTransitionSignal>().Dispatch(reward);
        }

        #endregion


        private void OnFailed(Exception exception) {
            GlobalContext.GetSignal<BackendRequestFailedSignal>().Dispatch<CollectMapRewardBackendRequest>(exception);
        }
    }
}
