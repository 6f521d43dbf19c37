/*
 * Asset that produces an energy-limit power modifier. It has no settings of its own and passes
 * only the spell entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using UnityEngine;
using impl = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Energy Limit")]
    public class EnergyLimitSpellPowerModifierDefinition : ASpellPowerModifierDefinition<impl.EnergyLimitSpellPowerModifier>
    {
        /// <summary>
        /// Returns a new modifier on every call. All of its behaviour comes from the spell entry it
        /// receives.
        /// </summary>
        protected override impl.EnergyLimitSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new impl.EnergyLimitSpellPowerModifier(spellEntryAttachment);
        }
    }
}
