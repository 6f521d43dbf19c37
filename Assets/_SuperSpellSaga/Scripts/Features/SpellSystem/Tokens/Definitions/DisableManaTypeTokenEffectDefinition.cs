using System;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Modifiers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Definitions
{
    /// <summary>
    /// Container for data regarding a behavior that mana can select upon next selecting a mana type
    /// </summary>
    [CreateAssetMenu(fileName = "TokenEffect_DisableManaType", menuName = "SuperSpellSaga/Tokens/Effects/Disable Mana Type")]
    public class DisableManaTypeTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Mana type to disable
        /// </summary>
        [SerializeField] 
        private ManaDefinition disabledManaType;

        /// <summary>
        /// GridEntry modifier id
        /// </summary>
        [SerializeField]
        private ObscuredInt modifierId = (int)DateTime.Now.Ticks;
        
        /// <summary>
        /// Visual indication on board
        /// </summary>
        [SerializeField]
        private VisualizerComponent modifierVisualizer;

        /// <inheritdoc />
        public override ITokenEffect GetEffect()
        {
            // Adjacent coordinates are filtered down to entries of the disabled mana type only.
            IGridEntrySelector entrySelector =
                new FilteredGridEntrySelectorDecorator(
                    new GridEntrySelector(new AdjacentGridCoordinateSelector()),
                    new ManaTypeGridEntryFilter(disabledManaType));

            // modifierId is what ties the disable marker on each entry back to this definition.
            var modifier =
                new DisableGridEntryModifier(modifierId, 
                    new PrefabVisualizerFactory(modifierVisualizer));

            // apply the modification to the entry, but identify it with modifierId for cleanup
            return new EntryModifierTokenEffect(modifier, entrySelector);
        }
    }
}
