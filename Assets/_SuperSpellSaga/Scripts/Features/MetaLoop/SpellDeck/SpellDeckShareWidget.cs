/*
 * Share widget variant for spell decks that adds an equip button. The owning dialog supplies the
 * equip action and sets whether the button can be pressed; pressing it runs that action and then
 * hides the widget.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.DailyBonus;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets.Source.Prefabed;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellDeck
{
    public class SpellDeckShareWidget : ShareWidget
    {
        [SerializeField] private LabelButton equipButton;
        
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            equipButton.AddListener(OnEquipClicked);
            // The label is set once, at initialization, from a localization key.
            equipButton.SetLabel(new LocalizedText("button_equipDeck_shareWidget"));
        }

        private Action equipCallback;

        public void SetEquipCallback(Action callback)
        {
            equipCallback = callback;
        }

        public void SetEquipButtonEnabled(bool isEnabled)
        {
            // Changes only whether the button can be pressed; a disabled button stays visible.
            equipButton.SetInteractable(isEnabled);
        }
        
        private void OnEquipClicked()
        {
            // Does nothing when no callback was set, but the widget is still hidden afterwards.
            equipCallback?.Invoke();
            this.Hide(false);
        }
    }
}
