/*
 * Builds a token effect that applies a spell-power modifier to board entries next to the token
 * whose mana type matches the configured one. GetEffect chains a coordinate selector for adjacent
 * cells, a mana-type filter and a grid entry modifier into one EntryModifierTokenEffect. Each call
 * creates fresh selector and modifier objects, while the modifier id, multiplier and visualizer
 * come from the serialized asset fields.
 */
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
    /// The modifierId initializer reads the clock cast to int when the object is constructed, but
    /// the value saved with the asset overrides it when the asset is loaded.
    /// </summary>
    [CreateAssetMenu(fileName = "TokenEffect_BuffManaType", menuName = "SuperSpellSaga/Tokens/Effects/Buff Mana Type")]
    /// <summary>
    /// Tokens with this effect buff certain adjacent to the token.
    /// </summary>
    /// <inheritdoc />
    public class BuffManaTypeTokenEffectDefinition : ATokenEffectDefinition
    {
        /// <summary>
        /// Mana type to buff.
        /// </summary>
        [SerializeField]
        private ManaDefinition buffedManaType;

        /// <summary>
        /// GridEntry modifier id.
        /// </summary>
        [SerializeField]
        private ObscuredInt modifierId = (int)DateTime.Now.Ticks;

        /// <summary>
        /// How much spell power will be multiplied by the GridEntry.
        /// </summary>
        [SerializeField]
        private ObscuredInt buffMultiplier = 1;

        /// <summary>
        /// Visual indication on board.
        /// </summary>
        [SerializeField]
        private VisualizerComponent modifierVisualizer;

        /// <inheritdoc />
        public override ITokenEffect GetEffect()
        {
            // Candidate cells come from AdjacentGridCoordinateSelector, and the decorator keeps
            // only entries accepted by ManaTypeGridEntryFilter for buffedManaType.
            IGridEntrySelector entrySelector =
                new FilteredGridEntrySelectorDecorator(
                    new GridEntrySelector(new AdjacentGridCoordinateSelector()),
                    new ManaTypeGridEntryFilter(buffedManaType));

            // The modifier carries modifierId so the same buff can be identified later, a
            // visualizer factory built from the prefab, and buffMultiplier as the power factor.
            var modifier =
                new SpellPowerModifierGridEntryModifier(modifierId, 
                    new PrefabVisualizerFactory(modifierVisualizer),
                    buffMultiplier);

            // The token effect pairs the modifier with the selector that decides which entries
            // receive it.
            return new EntryModifierTokenEffect(modifier, entrySelector);
        }
    }
}
