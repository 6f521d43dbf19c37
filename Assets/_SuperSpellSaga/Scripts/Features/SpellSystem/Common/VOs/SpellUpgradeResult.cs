/*
 * Record of one spell upgrade: the spell and hero involved, their levels before and after, the
 * spell points consumed and the hero XP figures. NewHeroXp and HeroLevelUp are derived from the
 * stored fields rather than being set.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs
{
    public class SpellUpgradeResult
    {
        public SpellVO Spell;
        public Hero Hero { get; set; }

        public int PreviousSpellLevel;
        public int NewSpellLevel;

        public int PreviousHeroLevel;
        public int NewHeroLevel;

        public int ConsumedSpellPoints;

        public int RequiredHeroXp;
        public int PreviousHeroXp;
        public int EarnedHeroXp;
        
        /// <summary>
        /// For example, 40 previous XP plus 25 earned gives 65. The sum is not checked against
        /// RequiredHeroXp.
        /// </summary>
        public int NewHeroXp => PreviousHeroXp + EarnedHeroXp;

        /// <summary>
        /// Compares levels only. A hero who gains XP without changing level reports false.
        /// </summary>
        public bool HeroLevelUp => NewHeroLevel > PreviousHeroLevel;
    }
}
