/*
 * Describes a spellbook shop package as a ScriptableObject: type, hero, mana, unlock flag, soft
 * currency, and per-entry minimum and maximum spell points. Instances come from assets, from
 * FromRewardDefinition (which copies the fields out of a reward definition), or from the nested
 * Builder. The private constructor leaves CreateInstance as the way to create one in code.
 * GetTotalSpellPoints sums whichever point array is requested.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;
using UnityEngine.Serialization;
#pragma warning disable 649

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Widgets
{
    [CreateAssetMenu(fileName = "ShopPackage", menuName = "SuperSpellSaga/Shop/Context/Spellbook Package")]
    public class SpellbookShopPackageContext : AShopPackageContext
    {
        [FormerlySerializedAs("Spellbook")]
        public ESpellbookType Type;
        public CharacterDefinition Hero;
        public ManaDefinition Mana;
        public bool HasUnlock;
        public int SoftCurrency;
        public int[] MinimalPoints;
        public int[] MaximalPoints;
        
        /// <summary>
        /// Sums MinimalPoints, or MaximalPoints when useMaximum is set. For example, {2, 3, 5}
        /// gives 10 and an empty array gives 0; the chosen array must not be null.
        /// </summary>
        public int GetTotalSpellPoints(bool useMaximum = false)
        {
            var points = 0;
            foreach (var pointValue in useMaximum ? MaximalPoints : MinimalPoints)
            {
                points += pointValue;
            }
            return points;
        }


        public void CopyFromRewardDefinition(ESpellbookType type, RewardDefinition definition, bool includeSoftCurrency)
        {
            Type = type;
            // Without spell point details, HasUnlock and both point arrays keep their previous
            // values.
            if (definition.SpellpointRewardDetails != null)
            {
                HasUnlock = definition.SpellpointRewardDetails.MinUnlocks > 0;

                MinimalPoints = Array<int>.Convert(definition.SpellpointRewardDetails.MinInfo, i => (int) i);
                MaximalPoints = Array<int>.Convert(definition.SpellpointRewardDetails.MaxInfo, i => (int) i);
            }

            var manaFilters = definition.SpellpointRewardDetails?.ManaFilter;
            // Mana is set only when exactly one mana filter exists; zero or several filters leave
            // it null.
            Mana = (manaFilters != null) && (manaFilters.Length == 1) ? manaFilters[0] : null;
            Hero = null;
            // Hero becomes the single CharacterDefinition among the spell point rewards. Rewards
            // A, A yield A; rewards A, B reset Hero to null and stop the scan of that item's
            // rewards.
            foreach (var rewardableItem in definition.RewardList)
            {
                if (rewardableItem.RewardType != ERewardType.SPELL_POINTS || rewardableItem.DefinedRewards == null || rewardableItem.DefinedRewards.Count <= 0)
                {
                    continue;
                }

                foreach (var reward in rewardableItem.DefinedRewards)
                {
                    var character = reward.Definition as CharacterDefinition;
                    if (character == null)
                    {
                        continue;
                    }

                    if (Hero == null)
                    {
                        Hero = character;
                    }
                    else if (character != Hero) // level-up reward are characters of more than one type
                    {
                        Hero = null;
                        break;
                    }
                }
            }

            // Both branches assign SoftCurrency, so a reused instance never keeps an old amount.
            if (includeSoftCurrency)
            {
                SoftCurrency = RewardHelper.GetRewardAmount(ERewardType.SOFT_CURRENCY, definition);
            }
            else
            {
                SoftCurrency = 0;
            }
        }

        public static SpellbookShopPackageContext FromRewardDefinition(ESpellbookType type, RewardDefinition definition, bool includeSoftCurrency)
        {
            // ScriptableObjects are created with CreateInstance; the private constructor rules out
            // new.
            var me = CreateInstance<SpellbookShopPackageContext>();
            me.CopyFromRewardDefinition(type, definition, includeSoftCurrency);
            return me;
        }

        private SpellbookShopPackageContext()
        {
        }

        public class Builder
        {
            /// <summary>
            /// Unset builder fields default to a Small spellbook with no hero, no mana, no unlock
            /// and no soft currency.
            /// </summary>
            private ESpellbookType type = ESpellbookType.Small;
            private CharacterDefinition hero;
            private ManaDefinition mana;
            private bool hasUnlock;
            private int softCurrency;
            private int[] minPoints;
            private int[] maxPoints;

            public Builder WithType(ESpellbookType type)
            {
                this.type = type;

                return this;
            }

            public Builder WithHero(CharacterDefinition hero)
            {
                this.hero = hero;

                return this;
            }

            public Builder WithMana(ManaDefinition mana)
            {
                this.mana = mana;

                return this;
            }

            public Builder WithUnlocks(bool hasUnlocks)
            {
                this.hasUnlock = hasUnlocks;

                return this;
            }

            public Builder WithSoftCurrency(int softCurrency)
            {
                this.softCurrency = softCurrency;

                return this;
            }

            public Builder WithMinPoints(int[] min)
            {
                this.minPoints = min;

                return this;
            }

            public Builder WithMaxPoints(int[] max)
            {
                this.maxPoints = max;

                return this;
            }

            public SpellbookShopPackageContext Build()
            {
                // Each Build call creates a new instance, so one builder can produce several
                // contexts.
                var me = CreateInstance<SpellbookShopPackageContext>();
                me.Type = type;
                me.HasUnlock = hasUnlock;
                // A missing array is filled from the other, and both fields then share the same
                // array reference. For example, min {1, 2} alone sets both to {1, 2}, and neither
                // gives empty arrays, so GetTotalSpellPoints never sees null here.
                me.MinimalPoints = minPoints ?? maxPoints ?? Array<int>.Empty;
                me.MaximalPoints = maxPoints ?? minPoints ?? Array<int>.Empty;
                me.Hero = hero;
                me.Mana = mana;
                me.SoftCurrency = softCurrency;

                return me;
            }
        }
    }
}
