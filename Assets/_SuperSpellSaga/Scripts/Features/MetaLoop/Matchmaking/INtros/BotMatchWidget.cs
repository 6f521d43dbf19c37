/*
 * A widget with a bot-match button and an info button: the first raises OnBotMatchRequested, the
 * second shows a localized tooltip at the anchor's position, and SetInteractable enables or
 * disables both together.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Pages.ViewBase;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;
using Assets.Source.Prefabed;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class BotMatchWidget : AWidget
    {
        [SerializeField, PrefabLink]
        private BaseButton button;
        [SerializeField, PrefabLink]
        private BaseButton infoButton;
        [SerializeField]
        private Transform toolTipAnchor;
        [SerializeField]
        private TooltipWidget toolTipWidget;

        public event Action OnBotMatchRequested;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            button.AddListener(OnRequestBotMatch);
            infoButton.AddListener(OnShowInfo);
        }

        public void SetVisible(bool isVisible)
        {
            // Deactivating the whole GameObject also deactivates its child objects.
            gameObject.SetActive(isVisible);
        }

        public void SetInteractable(bool isInteractable)
        {
            // When disabling, an open tooltip is hidden first so it does not stay on screen while
            // the info button can't be pressed; enabling leaves the tooltip unchanged.
            if (!isInteractable)
            {
                toolTipWidget.Hide(false);
            }

            infoButton.SetInteractable(isInteractable);
            button.SetInteractable(isInteractable);
        }

        private void OnRequestBotMatch()
        {
            OnBotMatchRequested.TryInvoke();
        }

        private void OnShowInfo()
        {
            // The anchor's position is cast to Vector2, dropping z; header and description are
            // given as localization keys.
            toolTipWidget.Show((Vector2)toolTipAnchor.position,
                new LocalizedText("label_botMatch_toolTipHeader"),
                new LocalizedText("label_botMatch_toolTipDesc"));
        }
    }
}
