/*
 * Describes one batch of currency changes to animate: a list of entries, plus a pivot position and
 * a flag for particle flow. Each entry holds a reward type, its new amount and whether it is a
 * gain. Instances come only from CreateFlow or CreateStatic, because the constructor is private.
 * Both Add overloads return the same instance, so calls chain, e.g. CreateFlow(pos).Add(type, 120,
 * true).
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation
{
    [Serializable]
    public class CurrencyAnimationData
    {
        public Vector2 PivotPosition;
        public bool IncludeParticleAnimation;

        public readonly List<CurrencyAnimationEntry> Entries;

        /// <summary>
        /// Builds the entry list here because a readonly field can only be assigned in a
        /// constructor or initializer.
        /// </summary>
        private CurrencyAnimationData()
        {
            this.Entries = new List<CurrencyAnimationEntry>();
        }

        public static CurrencyAnimationData CreateFlow(Vector2 spawnPosition)
        {
            return new CurrencyAnimationData
            {
                IncludeParticleAnimation = true,
                PivotPosition = spawnPosition
            };
        }

        /// <summary>
        /// PivotPosition stays at its default here; CurrencyCollectAnimator reads it only when
        /// IncludeParticleAnimation is true.
        /// </summary>
        public static CurrencyAnimationData CreateStatic()
        {
            return new CurrencyAnimationData
            {
                IncludeParticleAnimation = false,
            };
        }

        public CurrencyAnimationData Add(CurrencyAnimationEntry entry)
        {
            this.Entries.Add(entry);
            return this;
        }

        public CurrencyAnimationData Add(ERewardType rewardType, int newAmount, bool isPositive)
        {
            this.Entries.Add(CurrencyAnimationEntry.Create(rewardType, newAmount, isPositive));
            return this;
        }
    }

    [Serializable]
    public struct CurrencyAnimationEntry
    {
        public ERewardType RewardType;
        public int NewAmount;
        public bool IsPositive;

        public static CurrencyAnimationEntry Create(ERewardType rewardType, int newAmount, bool isPositive)
        {
            return new CurrencyAnimationEntry
            {
                RewardType = rewardType,
                NewAmount = newAmount,
                IsPositive = isPositive
            };
        }
    }
}
