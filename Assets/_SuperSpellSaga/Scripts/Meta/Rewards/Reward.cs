/*
 * Bundles one reward event. It holds the definition id, the condition that caused it, the
 * individual IReward entries, profile snapshots from before and after, and loosely typed details.
 * The query methods search entries by reward type, by runtime type or by both, and GetDetail looks
 * details up by key.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class Reward
    {
        public readonly int DefinitionId;
        public readonly EConditionType ConditionType;
        public readonly List<IReward> Rewards;
        public readonly PlayerProfileSnapshot PreviousProfileState;
        public readonly PlayerProfileSnapshot NewProfileState;

        private readonly RewardDetail[] details;
        
        public Reward(
            int definitionId, 
            EConditionType conditionType,
            PlayerProfileSnapshot previousState,
            PlayerProfileSnapshot newState,
            params RewardDetail[] details
            )
        {
            DefinitionId = definitionId;
            ConditionType = conditionType;
            // The field is readonly but the list is not: it starts empty and entries are added
            // after construction.
            Rewards = new List<IReward>();
            PreviousProfileState = previousState;
            NewProfileState = newState;
            this.details = details;
        }

        /// <summary>
        /// Sums Amount over the matching entries. Two HERO_RUNES entries of 30 and 20 give 50; with
        /// no match the result is 0.
        /// </summary>
        public int GetRewardAmount(ERewardType rewardType)
        {
            var amount = 0;
            foreach (var reward in Rewards)
            {
                if (reward.RewardType == rewardType)
                {
                    amount += reward.Amount;
                }
            }
            return amount;
        }
        
        /// <summary>
        /// Returns the first entry of this type cast to T. If that entry is not a T, the result is
        /// null, even when a later entry would fit.
        /// </summary>
        public T GetReward<T>(ERewardType rewardType) where T : class, IReward
    {
            var reward = Rewards.Find(rewardEntry => rewardEntry.RewardType == rewardType);
            return reward as T;
        }

        public void GetRewards<T>(List<T> container) where T : class, IReward
        {
            foreach (var reward in Rewards)
            {
                if (reward as T != null)
                {
                    container.Add(reward as T);
                }
            }
        }

        public void GetRewards<T>(ERewardType rewardType, List<T> container) where T : class, IReward
        {
            foreach (var reward in Rewards)
            {
                if (reward.RewardType == rewardType && reward as T != null)
                {
                    container.Add(reward as T);
                }
            }
        }

        /// <summary>
        /// Entries with an Amount of 0 do not count, so such a type reports false.
        /// </summary>
        public bool HasReward(ERewardType rewardType)
        {
            return GetRewardAmount(rewardType) > 0;
        }

        /// <summary>
        /// Only the first detail with a matching key is used. A null Value returns defaultValue. A
        /// value of another type makes the cast throw InvalidCastException, for example a boxed int
        /// read as long.
        /// </summary>
        public T GetDetail<T>(ERewardDetails type, T defaultValue = default(T))
        {
            foreach (var detail in details)
            {
                if (detail.Type == type)
                {
                    if (detail.Value != null)
                    {
                        return (T) detail.Value;
                    }

                    return defaultValue;
                }
            }
            return defaultValue;
        }
    }

    public class RewardDetail
    {
        public readonly ERewardDetails Type;
        public readonly object Value;

        public RewardDetail(ERewardDetails type, object value)
        {
            Type = type;
            Value = value;
        }
    }
}
