using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs.Contexts;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.PopUp;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Common.Dialogs
{
    /// <summary>
    /// The common message pop-up, filled from a PopUpDialogContext: header, message, code text and
    /// one button per PopUpDialogButtonVO, in the order they were added. A click closes the pop-up
    /// first (when the context closes automatically) and then runs the button's callback, so a
    /// callback may open the next pop-up. With a show-once callback in the context, a switch is
    /// shown; if it is on when a button is clicked, the show-once callback runs before the
    /// button's one.
    /// </summary>
    public class PopupDialog : ADialog
    {
        [SerializeField]
        private LocalizedTextComponent headerTxt;

        [SerializeField]
        private LocalizedTextComponent messageTxt;

        [SerializeField]
        private LocalizedTextComponent codeTxt;

        [SerializeField]
        private PopUpButton buttonPrefab;

        [SerializeField]
        private Transform buttonContainer;

        [SerializeField]
        private ToggleWidget showOnceToggle;

        private readonly List<PopUpButton> buttons = new List<PopUpButton>();

        private PopUpDialogContext popUpContext;

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            popUpContext = GetContext<PopUpDialogContext>();
            if (popUpContext == null)
            {
                return;
            }

            SetText(headerTxt, popUpContext.HeaderText);
            SetText(messageTxt, popUpContext.MessageText);
            SetText(codeTxt, popUpContext.CodeText);

            if (showOnceToggle != null)
            {
                showOnceToggle.gameObject.SetActive(popUpContext.ShowOnceCallback != null);
                showOnceToggle.SetState(false);
            }

            CreateButtons(popUpContext.Buttons);
        }

        protected override void OnBackButtonPressed()
        {
            if (popUpContext != null && popUpContext.AllowBackButton)
            {
                base.OnBackButtonPressed();
            }
        }

        protected override void OnClose()
        {
            base.OnClose();
            popUpContext = null;
        }

        protected override void DestroyView()
        {
            base.DestroyView();
            buttons.Clear();
        }

        private static void SetText(LocalizedTextComponent textComponent, ILocalizedText text)
        {
            if (textComponent != null)
            {
                textComponent.SetText(text ?? EmptyText.Instance);
            }
        }

        private void CreateButtons(List<PopUpDialogButtonVO> buttonVOs)
        {
            foreach (PopUpButton button in buttons)
            {
                Destroy(button.gameObject);
            }
            buttons.Clear();

            foreach (PopUpDialogButtonVO buttonVO in buttonVOs)
            {
                PopUpButton button = Instantiate(buttonPrefab, buttonContainer);
                button.gameObject.SetActive(true);
                button.SetLabel(buttonVO.ButtonLabelKey);

                PopUpDialogContext buttonContext = popUpContext;
                PopUpDialogButtonVO clickedVO = buttonVO;
                button.ClickCallback = () => OnButtonClicked(buttonContext, clickedVO);
                buttons.Add(button);
            }
        }

        private void OnButtonClicked(PopUpDialogContext buttonContext, PopUpDialogButtonVO buttonVO)
        {
            // A button of a context that has been replaced or closed meanwhile does nothing.
            if (buttonContext != popUpContext || !IsOpen)
            {
                return;
            }

            if (buttonContext.ShowOnceCallback != null && showOnceToggle != null && showOnceToggle.IsActivated)
            {
                buttonContext.ShowOnceCallback();
            }

            if (buttonContext.CloseAutomatically)
            {
                RequestClose();
            }

            buttonVO.ButtonCallback.TryInvoke();
        }
    }
}
