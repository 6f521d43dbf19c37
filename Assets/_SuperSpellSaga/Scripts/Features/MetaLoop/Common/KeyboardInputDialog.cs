/*
 * Collects a line of text in a dialog. The context carries a result callback and a character
 * limit, and the limit is applied to the field whenever the context changes. The confirm or cancel
 * button reports the outcome through the callback and then asks the dialog to close, and closing
 * empties the field.
 */
using static Assets._SuperSpellSaga.Scripts.Features.Core.Services.InputService;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common
{
    public class KeyboardInputDialogContext : IDialogContext
    {
#pragma warning disable 0649
        public KeyboardInputCallback Callback;
        /// <summary>
        /// Copied to the field's characterLimit in OnContextChanged, so a change only takes effect
        /// when a context is applied.
        /// </summary>
        public int CharLimit = 30;
#pragma warning restore 0649

        public KeyboardInputDialogContext(KeyboardInputCallback callback)
        {
            Callback = callback;
        }
    }

    public class KeyboardInputDialog : ADialog
    {
#pragma warning disable 0649
        [SerializeField] private TMP_InputField inputField;
        [SerializeField] private Button confirmButton;
        [SerializeField] private Button cancelButton;
#pragma warning restore 0649

        protected override void InitializeView()
        {
            base.InitializeView();
            confirmButton.onClick.AddListener(OnConfirmed);
            cancelButton.onClick.AddListener(OnCanceled);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Clearing on close means the next opening starts with an empty field rather than the
            // previous entry.
            inputField.text = string.Empty;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            inputField.Select();
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();
            var context = GetContext<KeyboardInputDialogContext>();
            inputField.characterLimit = context.CharLimit;
        }

        private void OnConfirmed()
        {
            // The null-conditional skips the callback when no KeyboardInputDialogContext is set,
            // but the dialog still closes. Confirm passes true with the typed text, and cancel
            // passes false with an empty string.
            GetContext<KeyboardInputDialogContext>()?.Callback(true, inputField.text);
            RequestClose();
        }

        private void OnCanceled()
        {
            GetContext<KeyboardInputDialogContext>()?.Callback(false, string.Empty);
            RequestClose();
        }
    }
}
