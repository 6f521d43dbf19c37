/*
 * Spell power modifier that leaves per-spell power unchanged and scales a chain's total by
 * multiplier over divisor, only when the chain's first link carries a spell entry attachment whose
 * spell passes the optional filter.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.api;
using CodeStage.AntiCheat.ObscuredTypes;
using Collections.Filtering.api;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.SpellPowerModifiers
{
    public class EnhancedSpellPowerModifier : ISpellPowerModifier
    {
        private readonly ObscuredInt divisor;
        private readonly ObscuredInt multiplier;
        /// <summary>
        /// Null means every spell qualifies.
        /// </summary>
        private readonly IFilter<SpellDefinition> spellFilter;

        public EnhancedSpellPowerModifier(ObscuredInt multiplier, ObscuredInt divisor, IFilter<SpellDefinition> spellFilter)
        {
            this.multiplier = multiplier;
            this.divisor = divisor;
            this.spellFilter = spellFilter;
        }

        public SpellPowerModificationResult ModifySpellPower(ISpellChain spellChain, ObscuredInt spellPower) =>
            SpellPowerModificationResult.Unchanged(spellPower);

        public SpellPowerModificationResult ModifyTotalSpellPower(ISpellChain spellChain, ObscuredInt totalSpellPower, ObscuredInt unmodifiedTotalSpellPower)
        {
            // Only the first link decides; the other links are not inspected, and a different
            // attachment type leaves the total unchanged.
            SpellEntryAttachment entry = spellChain.First.Attachment as SpellEntryAttachment;

            // Multiplying before dividing keeps precision: 7 with multiplier 3 and divisor 2 gives
            // 21 / 2 = 10, not 3 * 3 = 9.
            return entry == null || spellFilter != null && !spellFilter.Accepts(entry.Spell.SpellDefinition)
                ? SpellPowerModificationResult.Unchanged(totalSpellPower)
                : SpellPowerModificationResult.Modified(totalSpellPower * multiplier / divisor);
        }
    }
}
