/*
 * Asset that produces a first-strike power modifier. It is configured with one spell category and
 * an integer modifier, both of which are passed through with the spell entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/First Strike")]
    public class FirstStrikeSpellPowerModifierDefinition : ASpellPowerModifierDefinition<FirstStrikeSpellPowerModifier>
    {
        /// <summary>
        /// Default 1. It is handed to the modifier unchanged.
        /// </summary>
        [SerializeField]
        private ObscuredInt modifier = 1;

        /// <summary>
        /// Single category passed to the modifier. It is left null if nothing is assigned in the
        /// inspector.
        /// </summary>
        [SerializeField]
        private SpellCategoryDefinition category;

        /// <summary>
        /// Argument order here differs from the DuplicateMatch definition: entry first, then
        /// category, then modifier.
        /// </summary>
        protected override FirstStrikeSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new FirstStrikeSpellPowerModifier(spellEntryAttachment, category, modifier);
        }
    }
}
