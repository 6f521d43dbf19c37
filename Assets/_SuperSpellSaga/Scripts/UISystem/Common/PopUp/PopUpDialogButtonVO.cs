/*
 * Pairs a localized button label with an optional click action; PopUpDialogContext.AddButton
 * builds one per button and may pass a null action.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp
{
    public class PopUpDialogButtonVO
    {
        public ILocalizedText ButtonLabelKey;
        public Action ButtonCallback;

        public PopUpDialogButtonVO(ILocalizedText buttonLabelKey, Action buttonCallback = null)
        {
            ButtonLabelKey = buttonLabelKey;
            ButtonCallback = buttonCallback;
        }
    }
}
