/*
 * One slot in the spell deck. It holds the slot's spell, draws it through a card widget, and shows
 * assignable or not-assignable visuals while a category is highlighted. SetSpell only stores the
 * spell unless forceUpdate is set. The card is redrawn by UpdateUI, which SpellDeckWidget calls
 * for every slot after setting them all. Clicks pass the slot itself to the stored callback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellDeckSlotWidget : AWidget
    {
        #region Properties
        public SpellVO? Spell { get; private set; }
        /// <summary>
        /// Null when the slot has no spell.
        /// </summary>
        public SpellSystem.Common.Definitions.SpellCategoryDefinition? Category => Spell?.SpellDefinition.Category;
        #endregion

        #region Inspector fields
        [SerializeField]
        private GameObject assignableVisuals = default!;
        [SerializeField]
        private GameObject notAssignableVisuals = default!;
        [SerializeField]
        private SpellDeckSlotCardWidget card = default!;
        [SerializeField]
        private Button clickArea = default!;
        #endregion

        #region Fields
        private Action<SpellDeckSlotWidget>? callback;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            clickArea.onClick.AddListener(CallCallback);
        }

        public void Highlight(SpellSystem.Common.Definitions.SpellCategoryDefinition spellCategory)
        {
            // A slot is assignable only if it holds a spell of the highlighted category. An empty
            // slot always shows the not-assignable visuals.
            bool isAssignable = Spell != null && Spell.SpellDefinition.Category == spellCategory;
            assignableVisuals.SetActive(isAssignable);
            notAssignableVisuals.SetActive(!isAssignable);
        }

        public void ClearHighlight()
        {
            assignableVisuals.SetActive(false);
            notAssignableVisuals.SetActive(false);
        }

        public void SetClickCallback(Action<SpellDeckSlotWidget>? callback)
        {
            this.callback = callback;
        }

        void CallCallback()
        {
            // A callback must be set before the click area is used. The deck sets one for every
            // slot at initialization.
            callback!.Invoke(this);
        }

        public void SetSpell(SpellVO spell, bool forceUpdate = false)
        {
            Spell = spell;
            // Without forceUpdate, the card keeps showing the old spell until UpdateUI runs.
            if (forceUpdate)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// The card is passed Spell as it is, which may be null for an empty slot.
        /// </summary>
        public void UpdateUI()
        {
            card.SetSpell(Spell);
        }
    }
}
