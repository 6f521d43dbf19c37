/*
 * Shared setup for token timer definitions: it builds a grid entry selector from the serialized
 * settings and hands it to the subclass, which wraps it in the concrete effect. Filtering by mana
 * type and by meta information is combined in one CompositeFilter.
 */
using System.Collections.Generic;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public abstract class ATokenTimerSpellEffectDefinition : ASpellEffectDefinition
    {
        /// <summary>
        /// Upper limit on how many matching entries the selector returns; defaults to one.
        /// </summary>
        [SerializeField]
        private ObscuredInt count = 1;

        [SerializeField]
        private ManaDefinition manaType;

        [SerializeField]
        private List<EEffectMetaInformation> metaInformation;

        public override ISpellEffect GetEffect()
        {
            CompositeFilter<IGridEntry> compositeFilter = new CompositeFilter<IGridEntry>();
            compositeFilter.Add(new ManaTypeGridEntryFilter(manaType));
            compositeFilter.Add(new MetaInformationGridEntryFilter(metaInformation));
            
            // The filter sits inside the cap, so the count applies only to entries that passed
            // both filters: with count 2 and five matching entries, two of the five are returned.
            IGridEntrySelector selector = new MaximalAmountGridEntrySelectorDecorator(new FilteredGridEntrySelectorDecorator(new RandomGridEntrySelector(), compositeFilter), count);
            return GetTokenTimerSpellEffect(selector);
        }

        /// <summary>
        /// Receives a freshly built selector on each GetEffect call.
        /// </summary>
        protected abstract ISpellEffect GetTokenTimerSpellEffect(IGridEntrySelector selector);
    }
}
