/*
 * Tracks the local player's friend bonus: the reward tier the score has reached, the next tier,
 * and whether the bonus is collected, collectable or still running. Tiers are the current map
 * area's FRIENDBONUS_REWARD rewards, ranked by their MinScore. Once the user loads, the friend's
 * time left is mirrored into FriendBonusCooldown and the score is watched.
 * FriendBonusCollectableSignal fires when the cooldown finishes, or when a score change reaches a
 * new tier while the bonus is collectable.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Services
{
    public class FriendBonusService : IService
    {
        public readonly Cooldown FriendBonusCooldown;
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(FriendBonusService));

        public FriendBonusService()
        {
            GlobalContext.GetSignal<UserLoadedSignal>()
                .AddListenerOnce(OnUserLoaded);

            FriendBonusCooldown = new Cooldown();
            FriendBonusCooldown.OnFinished += OnCooldownFinished;
        }

        private void OnUserLoaded(User user)
        {
            GlobalContext.GetSignal<UserLoadedSignal>()
                .RemoveListener(OnUserLoaded);

            user.FriendObject.FriendBonusTimeLeft.Subscribe(OnTimerUpdated);
            user.FriendObject.FriendBonusScore.Subscribe(OnScoreUpdated);

            FriendBonusCooldown.SetSecondsLeft(user.FriendObject.FriendBonusTimeLeft.Value);
        }

        public int GetCurrentScore()
        {
            return GlobalContext.GetModel<IGameState>()
                .User.FriendObject.FriendBonusScore.Value;
        }

        /// <summary>
        /// Checks in priority order. Collected wins. At or past the top tier the bonus is
        /// collectable even with time left; otherwise it becomes collectable only when time left
        /// reaches zero. Example with tiers 10, 20, 30: score 35 with 100 seconds left gives
        /// Collectable, and score 25 with time left gives Running.
        /// </summary>
        public EFriendBonusStates GetBonusState()
        {
            Friend friend = GlobalContext.GetModel<IGameState>()
                .User.FriendObject;
            if (friend.FriendBonusCollected.Value)
            {
                return EFriendBonusStates.Collected;
            }

            if (GetUpcomingReward(friend.FriendBonusScore.Value) == null)
            {
                return EFriendBonusStates.Collectable;
            }

            if (friend.FriendBonusTimeLeft.Value > 0)
            {
                return EFriendBonusStates.Running;
            }

            return EFriendBonusStates.Collectable;
        }

        public RewardDefinition GetCurrentReward()
        {
            return GetCurrentReward(GetCurrentScore());
        }

        /// <summary>
        /// Picks the highest MinScore not above score, or null below every tier; with equal
        /// MinScores the first one found is kept. Example with tiers 10, 20, 30: score 25 gives 20,
        /// and score 5 gives null.
        /// </summary>
        public RewardDefinition GetCurrentReward(int score)
        {
            var rewards = GetFriendBonusRewards();
            RewardDefinition currentReward = null;
            foreach (RewardDefinition reward in rewards)
            {
                if (reward.FriendBonusDetails.MinScore <= score)
                {
                    if (!currentReward || currentReward.FriendBonusDetails.MinScore <
                        reward.FriendBonusDetails.MinScore)
                    {
                        currentReward = reward;
                    }
                }
            }

            return currentReward;
        }

        public RewardDefinition GetUpcomingReward()
        {
            return GetUpcomingReward(GetCurrentScore());
        }

        /// <summary>
        /// Picks the lowest MinScore strictly above score, or null past the top tier. Example with
        /// tiers 10, 20, 30: score 20 gives 30, and score 30 gives null.
        /// </summary>
        public RewardDefinition GetUpcomingReward(int score)
        {
            var rewards = GetFriendBonusRewards();
            RewardDefinition currentReward = null;
            foreach (RewardDefinition reward in rewards)
            {
                if (reward.FriendBonusDetails.MinScore > score)
                {
                    if (!currentReward || currentReward.FriendBonusDetails.MinScore >
                        reward.FriendBonusDetails.MinScore)
                    {
                        currentReward = reward;
                    }
                }
            }

            return currentReward;
        }

        private System.Collections.Generic.List<RewardDefinition> GetFriendBonusRewards()
        {
            return GlobalContext.GetService<MapProgressService>()
                .GetCurrentArea()
                .GetRewards(EConditionType.FRIENDBONUS_REWARD);
        }

        /// <summary>
        /// Acts only while collectable. It fires when the previous score was below the tier reached
        /// by the model's current score, meaning a tier boundary was crossed. Example with tiers
        /// 10, 20, 30: going from 15 to 22 reaches tier 20 and fires, while going from 22 to 25
        /// does not.
        /// </summary>
        private void OnScoreUpdated(int prev, int newScore)
        {
            if (GetBonusState() != EFriendBonusStates.Collectable)
            {
                return;
            }

            RewardDefinition currentReward = GetCurrentReward();
            if (currentReward && prev < currentReward.FriendBonusDetails.MinScore)
            {
                OnBonusBecomesCollectable();
            }
        }

        private void OnTimerUpdated(int prevValue, int newValue)
        {
            FriendBonusCooldown.SetSecondsLeft(newValue);
        }

        private void OnBonusBecomesCollectable()
        {
            LOGGER.LogInfo("Friend bonus is now collectable.");

            GlobalContext.GetSignal<FriendBonusCollectableSignal>()
                .Dispatch();
        }

        /// <summary>
        /// Fires the collectable signal without consulting GetBonusState.
        /// </summary>
        private void OnCooldownFinished()
        {
            OnBonusBecomesCollectable();
        }
    }
}
