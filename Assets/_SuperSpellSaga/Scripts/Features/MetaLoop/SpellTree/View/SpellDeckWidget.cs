/*
 * Shows a hero's spell deck as a fixed list of slot widgets. SetSpellTree fills each slot from the
 * tree's active spells, shows the hero emblem and redraws every slot. Slot clicks come back
 * through OnSpellSelected as the slot's spell, passed to spellSelectedCallback. HighlightSlots and
 * ClearHighlight mark which slots fit a category during assignment. ShowSlots drives the animator,
 * and entering the tracked state raises OnSlotsShown. DestroyWidget undoes every listener that
 * InitializeWidget adds.
 */
using System; 
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.CharacterLevel.DataAccess.Events.api;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.Inventory.DataAccess.Events.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellDeckWidget : AWidget
    {
        #region Events
        /// <summary>
        /// Raised each time the animator enters the state hashed in showingState.
        /// </summary>
        public event Action? OnSlotsShown;
        #endregion

        #region Properties
        public SpellTreeVO SpellTree { get; private set; }
        #endregion

        #region Inspector fields
        [SerializeField]
        private Transform slotContainer = default!;
        [SerializeField]
        private Animator animator = default!;
        [SerializeField]
        private List<SpellDeckSlotWidget> spellSlots = default!;
        [SerializeField]
        private Image heroEmblem = default!;
        #endregion

        #region Fields
        /// <summary>
        /// Computed once for all instances. The same hash must be used to add and to remove the
        /// listener.
        /// </summary>
        private static int showingState = Animator.StringToHash("SpellDeckWidget_Idle");
        private Action<SpellVO>? spellSelectedCallback;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            foreach (SpellDeckSlotWidget slot in spellSlots)
            {
                // Every slot reports to this widget, which turns the click into a spell for the
                // outside callback.
                slot.SetClickCallback(OnSpellSelected);
            }
            animator.AddEventListener(UnityUtilities.Animation.AnimationEvents.Helpers.EAnimatorStateEventTypes.StateEntered, showingState, OnShowAnimationFinished);
        }

        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            foreach (SpellDeckSlotWidget slot in spellSlots)
            {
                slot.SetClickCallback(null);
            }
            // Removes the exact listener added in InitializeWidget, so the animator stops calling
            // into a destroyed widget.
            animator.RemoveEventListener(UnityUtilities.Animation.AnimationEvents.Helpers.EAnimatorStateEventTypes.StateEntered, showingState, OnShowAnimationFinished);
        }

        public void ShowSlots(bool visible, bool instant)
        {
            // Instant and SlotsVisible are passed to the animator together, so each show or hide
            // request states whether it should happen without its transition.
            animator.SetBool("Instant", instant);
            animator.SetBool("SlotsVisible", visible);
        }

        public void SetSpellTree(SpellTreeVO spellTree)
        {
            SpellTree = spellTree;
            CharacterDefinition characterDefinition = spellTree.Owner.Definition;
            heroEmblem.sprite = characterDefinition.Details.Emblem;
            // The emblem is hidden when the character has no emblem sprite.
            heroEmblem.gameObject.SetActive(heroEmblem.sprite != null);
            // The slot list must hold at least DeckSlotCount widgets, because GetSlot returns null
            // past its end. Slots beyond DeckSlotCount keep their previous spell.
            for (int i = 0; i < spellTree.DeckSlotCount; i++)
            {
                GetSlot(i).SetSpell(spellTree.GetActiveSpell(i));
            }
            UpdateUI();
        }

        /// <summary>
        /// Linear search that returns the first slot holding the given spell, or null if no slot
        /// holds it.
        /// </summary>
        public SpellDeckSlotWidget? GetSlotWidget(SpellVO spell)
        {
            foreach (SpellDeckSlotWidget slot in spellSlots)
            {
                if (slot.Spell == spell)
                {
                    return slot;
                }
            }
            return null;
        }

        public void HighlightSlots(SpellSystem.Common.Definitions.SpellCategoryDefinition spellCategory)
        {
            foreach (SpellDeckSlotWidget slot in spellSlots)
            {
                slot.Highlight(spellCategory);
            }
        }

        public void ClearHighlight()
        {
            foreach (SpellDeckSlotWidget slot in spellSlots)
            {
                slot.ClearHighlight();
            }
        }

        /// <summary>
        /// Redraws every slot widget, including any beyond the tree's DeckSlotCount.
        /// </summary>
        public void UpdateUI()
        {
            for(int i = 0; i < spellSlots.Count; i++)
            {
                spellSlots[i].UpdateUI();
            }
        }

        public void SetSpellSelectedCallback(Action<SpellVO>? callback)
        {
            spellSelectedCallback = callback;
        }

        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public SpellDeckSlotWidget? GetSlot(int index)
        {
            if (index < 0 || index >= spellSlots.Count)
            {
                return null;
            }
            return spellSlots[index];
        }

        void OnSpellSelected(SpellDeckSlotWidget spellSlot)
        {
            // The null-forgiving operator changes nothing at runtime, so an empty slot passes null
            // to the callback.
            spellSelectedCallback.TryInvoke(spellSlot.Spell!);
        }

        /// <summary>
        /// Refreshes only the slots that currently hold one of the given spells. Spells not in the
        /// deck are ignored.
        /// </summary>
        public void UpdateSlots(params SpellVO[] spells)
        {
            foreach (SpellVO spell in spells)
            {
                SpellDeckSlotWidget? slotWidget = GetSlotWidget(spell);
                if (slotWidget != null)
                {
                    slotWidget.UpdateUI();
                }
            }
        }

        void OnShowAnimationFinished()
        {
            OnSlotsShown.TryInvoke();
        }
    }
}
