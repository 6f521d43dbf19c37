/*
 * Asset that produces an HP-advantage power modifier. It passes a configurable multiplier and the
 * spell entry to the modifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using impl = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/HpAdvantage")]
    public class HpAdvantageSpellPowerModifierDefinition : ASpellPowerModifierDefinition<impl.HpAdvantageSpellPowerModifier>
    {
        /// <summary>
        /// Default 1. It is passed unchanged as the first constructor argument.
        /// </summary>
        [SerializeField]
        private ObscuredInt multiplier = 1;

        protected override impl.HpAdvantageSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new impl.HpAdvantageSpellPowerModifier(multiplier, spellEntryAttachment);
        }
    }
}
