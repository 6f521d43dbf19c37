/*
 * Popup that offers sharing with the clan or sharing a link. Callers set the header text and the
 * two callbacks, then call Show. Show enables or disables the clan option and opens the popup
 * through its PopupWidgetVisualizer. Either button runs its callback and then hides the popup.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
    public class ShareWidget : AWidget
    {
        [SerializeField] private LocalizedTextComponent headerTxt;
        [SerializeField] private LabelButton            clanShareButton;
        [SerializeField] private LabelButton            linkShareButton;

        private Action clanShareCallback;
        private Action linkShareCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            
            clanShareButton.SetLabel(new LocalizedText("button_shareWithClan_shareWidget"));
            clanShareButton.AddListener(OnClanShare);

            linkShareButton.SetLabel(new LocalizedText("button_shareLink_shareWidget"));
            linkShareButton.AddListener(OnLinkShare);
        }

        /// <summary>
        /// The clan button stays visible but cannot be clicked when clanShareEnabled is false.
        /// </summary>
        public void Show(bool clanShareEnabled)
        {
            clanShareButton.SetInteractable(clanShareEnabled);
            this.GetWidgetVisualier<PopupWidgetVisualizer>().Toggle(this);
        }

        public void SetHeaderText(ILocalizedText headerText)
        {
            headerTxt.SetText(headerText);
        }

        public void SetClanShareCallback(Action callback)
        {
            clanShareCallback = callback;
        }

        public void SetLinkShareCallback(Action callback)
        {
            linkShareCallback = callback;
        }

        /// <summary>
        /// The callback runs before the popup hides; with no callback set, the button only hides
        /// the popup.
        /// </summary>
        private void OnLinkShare()
        {
            linkShareCallback?.Invoke();
            this.Hide(false);
        }

        /// <summary>
        /// Same order as link sharing: callback first, then hide.
        /// </summary>
        private void OnClanShare()
        {
            clanShareCallback?.Invoke();
            this.Hide(false);
        }
    }
}
