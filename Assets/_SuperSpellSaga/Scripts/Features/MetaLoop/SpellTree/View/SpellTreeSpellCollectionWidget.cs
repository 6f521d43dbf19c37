/*
 * Shows the spells of a spell tree grouped by category. During initialization it creates one
 * SpellTreeCategoryWidget for each category in the spell database and places them under the
 * layouter. SetSpellTree groups the tree's spells by the categories in the deck rules, hands each
 * group to its category widget and then rebuilds the layout. Spell clicks travel from entry
 * widgets through each category widget's callback to OnSpellSelected and on to the callback given
 * to SetSpellClickCallback. A spell's entry widget is found by looking up its category widget
 * first and then the entry inside it.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.DeckBuilding.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    
    public class SpellTreeSpellCollectionWidget : AWidget
    {
        [SerializeField] private SpellTreeCategoryWidget categoryWidgetPrefab;
        
        private List<SpellTreeCategoryWidget> categoryWidgets;

        [SerializeField] private SpellCollectionEntryWidget spellWidgetPrefab;
        
        [SerializeField] private UILayouter layouter;
        
        private Action<SpellVO> spellClickCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            SpellDatabase spellDatabase = GlobalContext.GetModel<GameDatabaseModel>().Database.SpellDatabase;

            categoryWidgets = new List<SpellTreeCategoryWidget>(spellDatabase.SpellCategories.Count);
            foreach (SpellCategoryDefinition category in spellDatabase.SpellCategories)
            {
                SpellTreeCategoryWidget categoryWidget = Instantiate(categoryWidgetPrefab, layouter.transform, false);
                // The category widget is initialized right after it is instantiated, before
                // SetCategory and any later SetSpells call.
                categoryWidget.Initialize();
                categoryWidget.SetCategory(category);
                categoryWidget.SetSpellSelectedCallback(OnSpellSelected);
                categoryWidgets.Add(categoryWidget);
            }
        }

        public SpellCollectionEntryWidget GetSpellWidget(SpellVO spell)
        {
            // The spell's category must have a category widget; otherwise GetCategoryWidget
            // returns null and the chained call throws.
            return GetCategoryWidget(spell.SpellDefinition.Category).GetSpellWidget(spell);
        }

        public void SetSpellTree(SpellTreeVO spellTree)
        {
            // Keyed by the categories of the deck rules. Add throws if two rules name the same
            // category.
            Dictionary<SpellCategoryDefinition, List<SpellVO>> spellCollection = new Dictionary<SpellCategoryDefinition, List<SpellVO>>(spellTree.SpellTreeDefinition.DeckRules.Count);
            
            foreach (SpellCategoryRule rule in spellTree.SpellTreeDefinition.DeckRules)
            {   
                spellCollection.Add(rule.category, new List<SpellVO>());
            }
            
            foreach (SpellVO spell in spellTree.SpellList)
            {
                // Locked spells are skipped only while their slot is still in development; every
                // other spell is listed.
                if (!spell.IsLocked() || spell.SpellSlotDefinition.Status != ESpellSlotState.DEVELOPMENT)
                {
                    // The indexer throws if a spell's category has no deck rule.
                    spellCollection[spell.SpellDefinition.Category].Add(spell);
                }
            }

            // Only deck-rule categories get SetSpells. A rule category with no spells has all of
            // its entries destroyed, while a category widget with no rule keeps whatever entries
            // it had before.
            foreach (var kvp in spellCollection)
            {
                SpellCategoryDefinition category = kvp.Key;
                List<SpellVO> spells = kvp.Value;
                
                // Every deck-rule category must also be a database category, or this lookup
                // returns null and the call throws.
                GetCategoryWidget(category).SetSpells(spells);
            }
            
            // Runs after all categories are updated, since their entry counts may have changed.
            layouter.RebuildLayout(true);
        }

        private SpellTreeCategoryWidget GetCategoryWidget(SpellCategoryDefinition category)
        {
            return categoryWidgets.Find(widget => widget.Category == category);
        }

        /// <summary>
        /// Spells that have no entry widget, such as those filtered out in SetSpellTree, are
        /// skipped without error.
        /// </summary>
        public void UpdateSpells(params SpellVO[] spells)
        {
            foreach (SpellVO spell in spells)
            {
                SpellCollectionEntryWidget widget = GetSpellWidget(spell);
                if (widget != null)
                {
                    widget.UpdateUI();
                }
            }
        }
        
        public void SetSpellClickCallback(Action<SpellVO> callback)
        {
            spellClickCallback = callback;
        }

        private void OnSpellSelected(SpellVO spell)
        {
            spellClickCallback.TryInvoke(spell);
        }

        public void UpdateUI()
        {
            foreach (SpellTreeCategoryWidget categoryWidget in categoryWidgets)
            {
                categoryWidget.UpdateUI();
            }
            
            // Rebuilt after every category has refreshed its entries.
            layouter.RebuildLayout(true);
        }
    }
}
