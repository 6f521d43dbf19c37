/*
 * A base definition for effects that destroy up to amount randomly chosen entries, matching the
 * configured meta information, from the targets' grids. GetEffect builds the destroy effect and
 * wraps it so that one follow-up effect runs after it. The follow-up is built by the subclass from
 * the destroy result.
 */
using System.Collections.Generic;
using Collections.Filtering.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    /// <summary>
    /// Destroys up to amount random entries of the targets' grids that carry the given meta
    /// information, and hands the destroy result, successful or not, to the subclass's follow-up.
    /// </summary>
    public abstract class ADestroyEntriesSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt amount = 1;

        [SerializeField]
        private ManaDefinition manaType;

        [SerializeField]
        private List<EEffectMetaInformation> metaInformation;

        public override ISpellEffect GetEffect()
        {
            // Only the meta information filter is added, so manaType takes no part in choosing
            // entries.
            CompositeFilter<IGridEntry> filter = new CompositeFilter<IGridEntry>();
            filter.Add(new MetaInformationGridEntryFilter(metaInformation));

            // The selectors nest from the inside out: a random order, then the filter on meta
            // information, then the cap at amount. For example, with amount 2 and five matching
            // entries, two random matching entries are destroyed.
            DestroyGridEntriesSpellEffect destroyEffect = new DestroyGridEntriesSpellEffect(
                new MaximalAmountGridEntrySelectorDecorator(new FilteredGridEntrySelectorDecorator(new RandomGridEntrySelector(), filter), amount),
                manaType,
                EDestructionSources.Effect);

            // The same factory is passed for both success and failure, so the subclass's follow-up
            // always runs, whatever the result.
            return new OnSpellEffectSuccessfullSpellEffect(destroyEffect, CreateFollowupEffect, CreateFollowupEffect);
        }

        private ISpellEffect CreateFollowupEffect(ISpellEffectResult result)
        {
            // The cast throws InvalidCastException if the wrapped effect reports any result type
            // other than DestroyEntriesSpellEffectResult.
            return GetFollowupSpellEffect((DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult)result);
        }

        protected abstract ISpellEffect GetFollowupSpellEffect(DestroyGridEntriesSpellEffect.DestroyEntriesSpellEffectResult result);
    }
}
