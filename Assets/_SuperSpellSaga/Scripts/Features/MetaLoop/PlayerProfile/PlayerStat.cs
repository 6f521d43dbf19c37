/*
 * Tracks one player stat as it moves through an ordered list of milestones. It holds the score,
 * the number of rewards collected, the score the next milestone needs, the fill fraction, whether
 * a reward can be collected, and that reward's gem total. All of this state is recomputed in
 * Update from two inputs, a counter and a collected-reward count. CollectReward and
 * OverrideCounter are thin wrappers: each passes one new input and keeps the other. Update also
 * keeps the localized task and description texts in step with the current milestone.
 */
using System;
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{   
    public class PlayerStat
    {
        public EPlayerStatTypes Type => definition.Type;
        public readonly ILocalizedText Name;
        /// <summary>
        /// Equals the number of milestones, so a stat with no milestones has a MaxLevel of 0.
        /// </summary>
        public int MaxLevel => definition.MileStones.Count;
        public bool Completed { get; private set; }
        public int Score { get; private set; }
        public int RequiredScore { get; private set; }
        /// <summary>
        /// The lowest value Score can take; Update never lets the counter fall below it.
        /// </summary>
        int initValue { get; set; }
        public int Level { get; private set; }
        public float LevelProgress { get; private set; }
        public bool IsRewardCollectable { get; private set; }
        public int GemReward { get; private set; }

        public List<PlayerStatMilestoneDefinition> Milestones => definition.MileStones;
        public bool HasMilestones => definition.MileStones.Count > 0;
        public ILocalizedText Description => description;

        private readonly LocalizedText task;
        private readonly LocalizedText description;
        private readonly PlayerStatDefinition definition;

        public ILocalizedText Task => task;

        public RewardDefinition Reward { get; private set; }

        /// <summary>
        /// The number of milestone rewards already collected. It is also the index of the next
        /// milestone to reach.
        /// </summary>
        private int collectedRewards;
            
        public PlayerStat(PlayerStatDefinition definition)
        {
            this.definition = definition;
            initValue = definition.InitValue;
            Score = definition.InitValue;
            Name = new LocalizedText(definition.StatName);
            description = new LocalizedText(definition.StatInfo, Score);
            task = new LocalizedText("");
            // The counter passed here is 0, but Math.Max raises it to initValue, so the stat
            // starts at its InitValue with no rewards collected.
            Update(0, 0);
        }

        /// <summary>
        /// Moves to the next milestone only when the current one has been reached. Otherwise the
        /// call does nothing.
        /// </summary>
        public void CollectReward()
        {
            if (IsRewardCollectable)
            {
                Update(Score, collectedRewards + 1);
            }
        }

        public void OverrideCounter(int counter)
        {
            Update(counter, collectedRewards);
        }

        /// <summary>
        /// Worked example with milestones that need 10, 50 and 100. Update(30, 1) gives Level 2,
        /// RequiredScore 50, LevelProgress 0.6 and not collectable. Update(30, 3) marks the stat
        /// completed with progress 1 and RequiredScore 0.
        /// </summary>
        public void Update(int counter, int collectedRewards)
        {
            Score = Mathf.Max(counter, initValue);
            // Level is the number of collected rewards plus one, capped at MaxLevel. With no
            // milestones, Min(1, 0) gives Level 0.
            Level = Mathf.Min(collectedRewards + 1, MaxLevel);
            this.collectedRewards = collectedRewards;

            // When MaxLevel is 0, any count of 0 or more counts as completed.
            if (collectedRewards >= MaxLevel)
            {
                Completed = true;
                RequiredScore = 0;
                LevelProgress = 1.0f;
                IsRewardCollectable = false;
                Reward = null;
            }
            else
            {
                Completed = false;

                // A negative count falls to the else branch. There only IsRewardCollectable
                // changes, and RequiredScore, Reward and LevelProgress keep their earlier values.
                if (collectedRewards >= 0 && collectedRewards < definition.MileStones.Count)
                {
                    PlayerStatMilestoneDefinition milestoneDefinition = definition.MileStones[collectedRewards];
                    RequiredScore = milestoneDefinition.RequiredCounter;
                    Reward = milestoneDefinition.Reward;

                    GemReward = 0;
                    // Adds up the MaxValue of every HARD_CURRENCY entry in the milestone's reward,
                    // truncating each one to an int.
                    foreach (RewardPair reward in milestoneDefinition.Reward.RewardList)
                    {
                        if (reward.RewardType == ERewardType.HARD_CURRENCY)
                        {
                            GemReward += (int) reward.MaxValue;
                        }
                    }

                    // The ratio is clamped to the range 0 to 1, so a score of 120 against a
                    // requirement of 100 shows as full.
                    LevelProgress = Mathf.Clamp01((float) Score / (float) RequiredScore);
                    IsRewardCollectable = Score >= RequiredScore;

                    
                }
                else
                {
                    IsRewardCollectable = false;
                }
            }

            if (MaxLevel > 0)
            {
                // The index is clamped so that a completed stat keeps showing its last milestone's
                // text. For example, with 3 milestones and 5 collected, index 2 is used; a
                // negative count uses index 0.
                PlayerStatMilestoneDefinition current = definition.MileStones[
                    Mathf.Clamp(collectedRewards, 0, MaxLevel - 1)
                ];
                task.SetKey(current.MileStoneDescription);
                task.SetParameters(current.RequiredCounter);
            }
            
            description.SetParameters(RequiredScore);
        }

        /// <summary>
        /// Builds a fresh text for any milestone, whatever the stat's current progress is.
        /// </summary>
        public ILocalizedText GetAchievementText(PlayerStatMilestoneDefinition milestone)
        {
            return new LocalizedText(milestone.MileStoneDescription, milestone.requiredCounter);
        }
        
        
    }
}
