/*
 * Gathers what a pop-up dialog shows: a header, a message, a code text that starts as
 * EmptyText.Instance, and buttons in the order they were added. The back button and automatic
 * closing are both on by default, and ShowOnceCallback starts unset.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts
{
    public class PopUpDialogContext : IDialogContext
    {
        public ILocalizedText HeaderText { get; set; }
        public ILocalizedText MessageText { get; set; }
        public bool AllowBackButton;
        public ILocalizedText CodeText { get; set; }
        public List<PopUpDialogButtonVO> Buttons { get; private set; }
        public bool CloseAutomatically = true;
        public Action ShowOnceCallback;

        public PopUpDialogContext()
        {
            Buttons = new List<PopUpDialogButtonVO>();
            AllowBackButton = true;
            CodeText = EmptyText.Instance;
        }

        public void AddButton(ILocalizedText label, Action callback = null)
        {
            // Each call appends, so buttons keep their call order; a missing callback is stored as
            // null.
            Buttons.Add(new PopUpDialogButtonVO(label, callback));
        }
    }
}
