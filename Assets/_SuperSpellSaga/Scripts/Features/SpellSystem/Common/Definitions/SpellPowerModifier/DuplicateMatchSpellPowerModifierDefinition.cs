/*
 * Asset that produces a duplicate-match power modifier. It passes a configurable integer and the
 * spell entry through to the modifier.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using impl = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/DuplicateMatch")]
    public class DuplicateMatchSpellPowerModifierDefinition : ASpellPowerModifierDefinition<impl.DuplicateMatchMultiplierSpellPowerModifier>
    {
        /// <summary>
        /// Editable in the inspector, default 1. It is passed unchanged to the modifier's
        /// constructor.
        /// </summary>
        [SerializeField]
        private ObscuredInt modifier = 1;

        /// <summary>
        /// Returns a fresh instance on every call.
        /// </summary>
        protected override impl.DuplicateMatchMultiplierSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new impl.DuplicateMatchMultiplierSpellPowerModifier(modifier, spellEntryAttachment);
        }
    }
}
