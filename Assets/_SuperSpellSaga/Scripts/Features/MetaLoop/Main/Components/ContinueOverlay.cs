/*
 * Shows a localized label on a widget, setting it to the tap-to-continue text when the widget
 * initializes and letting callers replace it with any localized text.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class ContinueOverlay : AWidget
    {
        [SerializeField]
        private LocalizedTextComponent txt;

        #region AWidget

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Runs after the base initialization, so the label starts with the default text until
            // SetText replaces it.
            SetDefaultContinueText();
        }

        #endregion

        #region public methods

        public void SetText(ILocalizedText text)
        {
            txt.SetText(text);
        }

        public void SetDefaultContinueText()
        {
            // Resets the label to the fixed tap-to-continue localization key.
            SetText(new LocalizedText("label_tapToContinue_matchResult"));
        }
        #endregion
    }
}
