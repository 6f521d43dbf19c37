/*
 * Builds an effect that removes up to a set amount of mana entries from the grid, chosen at random
 * among entries of the allowed mana types. The choice is a chain of decorators around a mana
 * selector: filter by type, then shuffle, then cap the count. The result feeds
 * DestroyGridEntriesSpellEffect, which is wrapped so that follow-up and fail effects are produced
 * from its result. Both hooks return null here, and only the follow-up hook can be overridden by
 * subclasses.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Collections.Filtering.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_RemoveMana", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Remove mana", order = 82)]
    public class DestroyManaSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt amount;
        /// <summary>
        /// Protected so that subclasses can reuse the same mana type when building their follow-up
        /// effects.
        /// </summary>
        [SerializeField]
        protected ManaDefinition manaType;
        [SerializeField]
        [Tooltip("If null all mana types are used!")]
        private ManaDefinition[] targetManaTypes;

        public override ISpellEffect GetEffect()
        {
            CompositeFilter<IGridEntry> filters = new CompositeFilter<IGridEntry>();
            filters.Add(new ManaTypeGridEntryFilter(targetManaTypes));

            // The cap wraps the shuffled, filtered selection, so it is applied last. For example,
            // with amount 3 and five matching entries, three random ones are destroyed.
            return new OnSpellEffectSuccessfullSpellEffect(
                    new DestroyGridEntriesSpellEffect(
                    new MaximalAmountGridEntrySelectorDecorator(
                    new RandomizedGridEntrySelectorDectorator(
                    new FilteredGridEntrySelectorDecorator(
                    new ManaGridEntrySelector(), filters)), amount), 
                                                      manaType,
                                                      EDestructionSources.Effect), 
                                                      CreateFollowupEffect, CreateFailEffect);
        }

        private ISpellEffect CreateFailEffect(ISpellEffectResult arg)
        {
            // Private and not virtual, so every subclass gets this null fail effect.
            return null;
        }

        /// <summary>
        /// Receives the destruction result. Subclasses override this to turn that result into
        /// further effects. The base version returns null.
        /// </summary>
        protected virtual ISpellEffect CreateFollowupEffect(ISpellEffectResult arg)
        {
            return null;
        }
    }
}
