/*
 * Reward entry of type SPELL_POINTS that grants points to one hero's spell. Its Amount is
 * SpellPoints, and it carries a nested comparer used to sort such rewards.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards {
    using Features.Characters.Models;
    using Features.SpellSystem.VOs;
    using Meta.Definitions;
    using System;
    using System.Collections.Generic;

    public class SpellPointsReward : IReward {
        /// <summary>
        /// Sorts by hero sorting order, then mana type sort order, then optionally unlocked spells
        /// first, then category level, then start level. Each key is used only when all earlier
        /// keys are equal.
        /// </summary>
        public class Comparer : IComparer<SpellPointsReward> {
            #region Properties

            public bool IncludeUnlocking { get; set; }

            #endregion


            #region Methods

            public int Compare(SpellPointsReward x, SpellPointsReward y) {
                int heroSortOrder1 = (int)x.Hero.Definition.SortingOrder;
                int heroSortOrder2 = (int)y.Hero.Definition.SortingOrder;
                int compareResult = heroSortOrder1.CompareTo(heroSortOrder2);

                if (compareResult == 0) {
                    int manaTypeSort1 = x.Spell.SpellDefinition.ManaType.SortOrder;
                    int manaTypeSort2 = y.Spell.SpellDefinition.ManaType.SortOrder;
                    compareResult = manaTypeSort1.CompareTo(manaTypeSort2);
                }

                if (this.IncludeUnlocking && compareResult == 0) {
                    // x and y are swapped here, so a reward with UnlockedSpell true sorts before
                    // one with false.
                    compareResult = y.UnlockedSpell.CompareTo(x.UnlockedSpell);
                }

                if (compareResult == 0) {
                    int categoryLevel1 = (int)x.Spell.SpellDefinition.Category.Level;
                    int categoryLevel2 = (int)y.Spell.SpellDefinition.Category.Level;
                    compareResult = categoryLevel1.CompareTo(categoryLevel2);
                }

                if (compareResult == 0) {
                    int startLevel1 = x.Spell.SpellDefinition.StartLevel;
                    int startLevel2 = y.Spell.SpellDefinition.StartLevel;
                    compareResult = startLevel1.CompareTo(startLevel2);
                }

                return compareResult;
            }

            #endregion
        }

        #region Properties

        public ERewardType RewardType {
            get { return ERewardType.SPELL_POINTS; }
        }

        public Hero Hero { get; set; }

        public SpellVO Spell { get; set; }

        public int SpellPoints { get; set; }

        public bool IsConvertible { get; set; }

        public int Amount {
            get { return this.SpellPoints; }
        }

        public bool UnlockedSpell { get; set; }

        /// <summary>
        /// True when the spell now has enough points for its next upgrade but did not before this
        /// reward's points were added. With an upgrade cost of 10, a spell at 12 and a reward of 5,
        /// 12 − 5 = 7 is below 10, so the result is true; with a reward of 1, 11 is not below 10,
        /// so it is false.
        /// </summary>
        public bool UnlockedUpgrade {
            get {
                if (this.Spell.HasNextLevel()) {
                    Features.SpellSystem.Common.Definitions.SpellUpgradeCost upgradeCost = this.Spell.GetUpgradeCost();
                    if (this.Spell.SpellPoints >= upgradeCost.SpellPoints) {
                        return this.Spell.SpellPoints - this.SpellPoints < upgradeCost.SpellPoints;
                    }
                }

                return false;
            }
        }

        #endregion
    }
}
