/*
 * One entry in the spell collection list. It wraps a SpellWidget, shows an underlay when the spell
 * is activated, and reports clicks with the entry's current spell. SetSpell forwards the spell to
 * the inner widget and redraws. UpdateUI can be called alone to refresh after the spell's state
 * changes.
 */
using System; 
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellCollectionEntryWidget : AWidget
    {
        #region Properties
        public SpellWidget SpellWidget => spellWidget;
        /// <summary>
        /// Reads through to the inner widget, so the entry keeps no separate copy of its spell.
        /// </summary>
        public SpellVO Spell => SpellWidget.Spell;
        #endregion

        #region Inspector fields
        [SerializeField]
        private GameObject activeUnderlay = default!;
        [SerializeField]
        private SpellWidget spellWidget = default!;
        [SerializeField]
        private BaseButton button = default!;
        #endregion

        #region Fields
        private Action<SpellVO>? clickCallback;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // The listener is added once at initialization, and the callback it calls can be
            // swapped later through SetClickCallback.
            button.AddListener(OnClicked);
        }

        void OnClicked()
        {
            // Nothing happens on click while no callback is set.
            clickCallback?.Invoke(SpellWidget.Spell);
        }

        public void SetSpell(SpellVO spell)
        {
            SpellWidget.SetSpell(spell);
            UpdateUI();
        }

        public void SetClickCallback(Action<SpellVO>? callback)
        {
            clickCallback = callback;
        }

        public void UpdateUI()
        {
            SpellWidget.UpdateUI();
            activeUnderlay.SetActive(Spell.IsActivated);
        }
    }
}
