/*
 * Editor asset that, on each GetEffect call, builds a grid destruction effect aimed at one
 * configured row. The row index goes into a row selector, and that selector, the mana type and the
 * destruction source are passed together to DestroyGridEntriesSpellEffect.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_DestroyGridRow", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Grid row", order = 71)]
    public class DestroyGridRowSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ManaDefinition manaType;
        [SerializeField]
        private ObscuredInt row;

        public override ISpellEffect GetEffect()
        {
            // Each call creates a new selector and a new effect, so no selector instance is shared
            // between built effects.
            return new DestroyGridEntriesSpellEffect(new RowGridEntrySelector(row), manaType, source);
        }
        /// <summary>
        /// Defaults to Effect unless changed on the asset.
        /// </summary>
        [SerializeField]
        private EDestructionSources source = EDestructionSources.Effect;
    }
}
