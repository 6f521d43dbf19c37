/*
 * Builds an effect that destroys up to a set amount of spell entries chosen from the grid. The
 * candidates are spells, shuffled and then checked against a composite of mana type and meta
 * filters, plus a category filter when categories are set. The chain can optionally be wrapped to
 * order entries by category level. The count cap is always the outermost step, and the result goes
 * to DestroyGridEntriesSpellEffect with the given mana type and source.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Filters;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Entries.Helpers.Selectors.EntrySelectors.impl;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.ScriptableObjects;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl;
using Collections.Filtering.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Definitions
{
    [CreateAssetMenu(fileName = "SpellEffect_DestroySpells", menuName = "SuperSpellSaga/Spells/Effects/Destroy/Destroy spells", order = 68)]
    public class DestroySpellSpellEffectDefinition : ASpellEffectDefinition
    {
        [SerializeField]
        private ObscuredInt amount;
        [SerializeField]
        [Tooltip("If null all mana types are used!")]
        private ManaDefinition[] targetManaTypes;
        [SerializeField]
        [Tooltip("If null no filtering by meta is happening!")]
        private List<EEffectMetaInformation> meta;
        [SerializeField]
        [Tooltip("If null no filtering by category is happening!")]
        private List<SpellCategoryDefinition> categories;
        [SerializeField]
        private EDestructionSources source = EDestructionSources.Effect;
        [SerializeField]
        private ManaDefinition manaType;
        /// <summary>
        /// Off by default. When on, GetEffect adds the category-level ordering step.
        /// </summary>
        [SerializeField]
        private ObscuredBool doSortByCategory = false;

        public override ISpellEffect GetEffect()
        {
            CompositeFilter<IGridEntry> filters = new CompositeFilter<IGridEntry>();
            filters.Add(new ManaTypeGridEntryFilter(targetManaTypes));
            filters.Add(new MetaInformationGridEntryFilter(meta));

            // An empty list is treated like null, so no category filter is added for either case.
            if (categories != null && categories.Count > 0)
            {
                // The filter takes an array, so the list is copied.
                SpellCategoryDefinition[] allowedCategories = categories.ToArray();
                filters.Add(new SpellCategoryGridEntryFilter(allowedCategories));
            }

            IGridEntrySelector selector = new FilteredGridEntrySelectorDecorator(
                   new RandomizedGridEntrySelectorDectorator(
                   new SpellGridEntrySelector()), filters);

            // The category-level decorator wraps the filtered, shuffled selection, so the ordering
            // sees only entries that passed the filters. It runs before the amount cap.
            if(doSortByCategory)
            {
                selector = new CategoryLevelGridEntrySelectorDecorator(selector);
            }

            // The cap is applied after any ordering. For example, with amount 1 and sorting on,
            // only the first entry of the category-level ordering is destroyed.
            return new DestroyGridEntriesSpellEffect(
                    new MaximalAmountGridEntrySelectorDecorator(selector, amount),
                    manaType,
                    source);
        }
    }
}
