/*
 * Static queries over rewards. They check whether a reward holds a given type and whether a reward
 * or shop package needs the reward dialog. They also give the expected amount of a type in a
 * definition, pick the opponent reward that fits a level gap, and test whether any hero can take
 * more keys. Each scan returns on the first matching entry, and the two lookups that need game
 * state read it through GlobalContext.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Contexts;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Shop;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers
{
    public static class RewardHelper
    {
        /// <summary>
        /// A null reward or a null list counts as no spell points; the same guard opens the three
        /// checks below.
        /// </summary>
        public static bool HasSpellPoints(Reward reward)
        {
            if(reward == null || reward.Rewards == null)
                return false;

            foreach(var reward1 in reward.Rewards)
            {
                if(reward1.RewardType == ERewardType.SPELL_POINTS)
                    return true;
            }
            return false;
        }

        public static bool HasSoftCurrency(Reward reward)
        {
            if (reward == null || reward.Rewards == null)
                return false;

            foreach (var reward1 in reward.Rewards) {
                if (reward1.RewardType == ERewardType.SOFT_CURRENCY)
                    return true;
            }
            return false;
        }

        public static bool HasHardCurrency(Reward reward)
        {
            if (reward == null || reward.Rewards == null)
                return false;

            foreach (var reward1 in reward.Rewards) {
                if (reward1.RewardType == ERewardType.HARD_CURRENCY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matches entries of type CREDITS.
        /// </summary>
        public static bool HasRunes(Reward reward) {
            if(reward == null || reward.Rewards == null)
                return false;

            foreach(var reward1 in reward.Rewards)
            {
                if(reward1.RewardType == ERewardType.CREDITS)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when at least one listed type needs the dialog; null input, a null list or an empty
        /// list gives false.
        /// </summary>
        public static bool ShouldShowRewardDialog(RewardDefinition reward)
        {
            if (reward == null || reward.RewardList == null)
            {
                return false;
            }

            foreach (var rewardPair in reward.RewardList)
            {
                if (DoesTypeRequireRewardDialog(rewardPair.RewardType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The five types listed here give false; every other reward type gives true.
        /// </summary>
        public static bool DoesTypeRequireRewardDialog(ERewardType type)
        {
            if (type == ERewardType.HARD_CURRENCY ||
                type == ERewardType.SOFT_CURRENCY ||
                type == ERewardType.CREDITS ||
                type == ERewardType.PREMIUM_SCORE ||
                type == ERewardType.UNLOCK_TOKENS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Packages that carry a CurrencyShopPackageContext skip the dialog; all others need it.
        /// </summary>
        public static bool RequiresRewardDialog(IShopPackage package)
        {
            return !package.HasContext<CurrencyShopPackageContext>();
        }

        /// <summary>
        /// Same test as the RewardDefinition overload, but it expects a non-null reward with a
        /// non-null list.
        /// </summary>
        public static bool ShouldShowRewardDialog (Reward reward)
        {
            foreach (var rewardPair in reward.Rewards)
            {
                if (DoesTypeRequireRewardDialog(rewardPair.RewardType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the rounded midpoint of each matching entry's min and max. For example, entries
        /// 10..20 and 4..6 of the same type give 15 + 5 = 20, and a type that is not listed gives
        /// 0.
        /// </summary>
        public static int GetRewardAmount (ERewardType rewardType, RewardDefinition definition)
        {
            var amount = 0;

            foreach (var rewardPair in definition.RewardList)
            {
                if (rewardPair.RewardType == rewardType)
                {
                    amount += Mathf.RoundToInt(Mathf.Lerp(rewardPair.MinValue, rewardPair.MaxValue, 0.5f));
                }
            }

            return amount;
        }

        /// <summary>
        /// The gap is opponent level minus player level, so an opponent at 12 against a player at
        /// 10 gives 2. The first opponent reward of the player's area whose inclusive min..max
        /// range holds 2 wins, and null means no range fits; a negative gap means a lower-level
        /// opponent.
        /// </summary>
        public static OpponentRewardDetailsDefinition GetOpponentReward (IPlayerProfile player, IPlayerProfile opponent)
        {
            var area = GlobalContext.GetService<MapProgressService>().GetAreaDefinition(player.AreaId);
            var levelDelta = opponent.CharacterLevel - player.CharacterLevel;
            var rewards = area.GetRewards(EConditionType.OPPONENT_REWARD);
            foreach (var rewardDefinition in rewards)
            {
                if (rewardDefinition.OpponentRewardDetails != null &&
                    levelDelta >= rewardDefinition.OpponentRewardDetails.MinimalLevelDelta &&
                    levelDelta <= rewardDefinition.OpponentRewardDetails.MaximalLevelDelta)
                {
                    return rewardDefinition.OpponentRewardDetails;
                }
            }

            return null;
        }

        /// <summary>
        /// True as soon as one unlocked hero holds fewer than the cap of five keys; with no heroes,
        /// or only locked or full ones, it is false.
        /// </summary>
        public static bool HasSpaceForFreeKeys ()
        {
            var heroStorage = GlobalContext.GetModel<IGameState>().User.HeroStorage;
            var maxKeys = 5;

            foreach (var hero in heroStorage.GetHeroes())
            {
                if (!hero.IsLocked() && hero.Keys < maxKeys)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
