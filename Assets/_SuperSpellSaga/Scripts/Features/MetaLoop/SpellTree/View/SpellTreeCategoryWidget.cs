/*
 * Displays one spell category as a header and a list of spell entries. SetCategory sets the icon
 * and localized name, and tints a gradient that fades from transparent to the category color.
 * SetSpells keeps one entry widget per spell, matched by index. It reuses existing widgets,
 * instantiates new ones for extra spells and destroys any left over. Clicks on entries pass
 * through OnSpellSelected to the callback given to SetSpellSelectedCallback. InitializeWidget
 * creates the entry list, so it must run before SetSpells, UpdateUI or GetSpellWidget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.Serialization;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellTreeCategoryWidget : AWidget
    {
        public SpellCategoryDefinition Category { get; private set; }

        [SerializeField] private SpellCollectionEntryWidget entryPrefab;
        [SerializeField] private UnityEngine.UI.Image categoryIcon;
        [SerializeField] private LocalizedTextComponent categoryNameTxt;
        [SerializeField] private RectangularUIGradient headerGradient;

        /// <summary>
        /// After each SetSpells call, index i holds the widget for spells[i] of the list passed in.
        /// </summary>
        private List<SpellCollectionEntryWidget> entryWidgets;

        private Action<SpellVO> spellSelectedCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            entryWidgets = new List<SpellCollectionEntryWidget>();
        }

        public void SetSpellSelectedCallback(Action<SpellVO>  callback)
        {
            spellSelectedCallback = callback;
        }

        public void SetCategory(SpellCategoryDefinition category)
        {
            Category = category;
            categoryIcon.sprite = category.UiIcon;
            categoryNameTxt.SetText(new LocalizedText(category.CategoryName));

            // Color is a struct, so changing startColor's alpha does not affect EndColor. For
            // example, a category color of (1, 0, 0, 1) gives EndColor (1, 0, 0, 1) and StartColor
            // (1, 0, 0, 0).
            Color startColor = category.Color;
            headerGradient.EndColor = startColor;
            startColor.a = 0f;
            headerGradient.StartColor = startColor;
        }

        public void SetSpells(List<SpellVO> spells)
        {
            
            for (int i = 0; i < spells.Count; i++)
            {
                SpellVO spell = spells[i];
                
                SpellCollectionEntryWidget widget;
                // For example, with 3 existing widgets and 5 spells, indices 3 and 4 create new
                // widgets and indices 0 to 2 reuse existing ones.
                if (i >= entryWidgets.Count)
                {
                    widget = Instantiate(entryPrefab, transform, false);
                    widget.SetSpell(spell);
                    // The click callback is wired only when a widget is created; a reused widget
                    // keeps the callback it already has.
                    widget.SetClickCallback(OnSpellSelected);
                    entryWidgets.Add(widget);
                }
                else
                {
                    widget = entryWidgets[i];
                }
                
                widget.SetSpell(spell);
            }
            
            // Runs backwards so that RemoveAt does not shift the indices still to be visited. For
            // example, with 5 widgets and 2 spells, it removes indices 4, 3 and 2.
            for (int i = entryWidgets.Count - 1; i >= spells.Count; i--)
            {
                SpellCollectionEntryWidget widgetToRemove = entryWidgets[i];
                entryWidgets.RemoveAt(i);
                // Destroy is deferred until the end of the frame, so the widget is unparented
                // first to take it out of this hierarchy at once.
                widgetToRemove.transform.SetParent(null);
                Destroy(widgetToRemove.gameObject);
            }
        }

        public void UpdateUI()
        {
            foreach (SpellCollectionEntryWidget entryWidget in entryWidgets)
            {
                entryWidget.UpdateUI();
            }
        }

        public SpellCollectionEntryWidget GetSpellWidget(SpellVO spell)
        {
            // Returns null when no entry widget holds this spell.
            return entryWidgets.Find(widget => widget.Spell == spell);
        }

        /// <summary>
        /// Comparison for SpellVO lists. false sorts before true, so unlocked spells come before
        /// locked ones. Ties are broken by unlock level in ascending order: an unlocked level 5
        /// spell comes before a locked level 3 spell, and between two unlocked spells, level 2
        /// comes before level 4.
        /// </summary>
        private int SortSpells(SpellVO x, SpellVO y)
        {
            //If spell one is unlocked and the other is locked, the unlocked one should be sorted first.
            int compareResult = x.IsLocked().CompareTo(y.IsLocked());
            
            //If both are of the same state, compare the required spell tree levels.
            if (compareResult == 0)
            {
                compareResult = x.SpellSlotDefinition.SpellUnlockLevel.CompareTo(y.SpellSlotDefinition.SpellUnlockLevel);
            }
            
            return compareResult;
        }

        private void OnSpellSelected(SpellVO spell)
        {
            spellSelectedCallback.TryInvoke(spell);
        }
    }
}
