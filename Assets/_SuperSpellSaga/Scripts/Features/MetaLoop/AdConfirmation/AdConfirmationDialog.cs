/*
 * A yes/no confirmation shown before an ad. Every close button reports false and the confirm
 * button reports true. Both paths go through HandleResult, which passes the choice to the callback
 * in the opening context and then asks for the dialog to close.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdConfirmation
{
    public class AdConfirmationDialog : ADialog
    {
        [SerializeField]
        private BaseButton confirmButton;
        [SerializeField]
        private BaseButton[] closeButtons;
        [SerializeField]
        private LocalizedTextComponent headerTxt;
        [SerializeField]
        private LocalizedTextComponent descriptionTxt;

        protected override void InitializeView()
        {
            base.InitializeView();
            headerTxt.SetText(new LocalizedText("label_header_adConfirmation"));
            descriptionTxt.SetText(new LocalizedText("label_desc_adConfirmation"));

            // Any number of close buttons can be assigned, and each one counts as declining.
            foreach (var closeButton in closeButtons)
            {
                closeButton.AddListener(OnAbort);
            }

            confirmButton.AddListener(OnConfirmClicked);
        }

        private void OnAbort()
        {
            HandleResult(false);
        }

        private void OnConfirmClicked()
        {
            HandleResult(true);
        }

        /// <summary>
        /// Without a context the callback is skipped but the dialog still closes. With one, the
        /// callback runs before RequestClose.
        /// </summary>
        private void HandleResult(bool confirmed)
        {
            var context = GetContext<AdConfirmationDialogContext>();
            if (context != null)
            {
                context.ResultCallback.TryInvoke(confirmed);
            }
            RequestClose();
        }
    }
}
