/*
 * Spell power modifier that leaves each spell's own power unchanged and divides the chain's total
 * power by a fixed divisor.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellPowerModifiers
{
    public class DivideSpellPowerModifier : ISpellPowerModifier
    {
        private readonly ObscuredInt divisor;

        public DivideSpellPowerModifier(ObscuredInt divisor)
        {
            this.divisor = divisor;
        }

        public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower) =>
            SpellPowerModificationResult.Unchanged(spellPower);

        /// <summary>
        /// Integer division truncates: a total of 7 with divisor 2 gives 3. The unmodified total is
        /// not used.
        /// </summary>
        public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower) =>
            SpellPowerModificationResult.Modified(totalSpellPower / divisor);
    }
}
