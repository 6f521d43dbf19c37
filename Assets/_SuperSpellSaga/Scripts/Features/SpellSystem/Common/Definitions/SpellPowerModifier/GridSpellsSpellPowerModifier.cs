/*
 * Asset that produces a grid-spells power modifier from a set of spell categories and an integer
 * modifier. This asset class has the same name as the modifier it builds, so the modifier is
 * always written through the impl alias.
 */
using impl = Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellPowerModifiers.impl;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions.SpellPowerModifier
{
    [CreateAssetMenu(fileName = "SpellPowerModifier_", menuName = "SuperSpellSaga/Spells/Modifier/Grid Spells Modifier")]
    public class GridSpellsSpellPowerModifier : ASpellPowerModifierDefinition<impl.GridSpellsSpellPowerModifier>
    {
        /// <summary>
        /// The whole array is passed to the modifier as is. It may be empty or contain null slots
        /// if left so in the inspector.
        /// </summary>
        [SerializeField]
        private SpellCategoryDefinition[] categories;

        [SerializeField]
        private ObscuredInt modifier = 1;

        /// <summary>
        /// Passes the entry, then the modifier, then the categories. A new instance is created on
        /// each call.
        /// </summary>
        protected override impl.GridSpellsSpellPowerModifier CreateModifier(SpellEntryAttachment spellEntryAttachment)
        {
            return new impl.GridSpellsSpellPowerModifier(spellEntryAttachment, modifier, categories);
        }
    }
}
