/*
 * Opens a dialog by type through OpenDialogSignal. Instances come only from Create<T>, which
 * limits the type to ADialog subclasses and starts with WaitForClosedDialog set to true. With
 * waiting on, Execute stores the callback and listens to DialogClosedSignal until a dialog of the
 * same type closes. With waiting off, it finishes right after dispatching.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions
{
    public class OpenDialogMenuAction : IMenuAction
    {
        private readonly Type dialogType;
        private readonly IDialogContext context;
        private Action finishedCallback;

        public bool WaitForClosedDialog { get; set; }

        public static OpenDialogMenuAction Create<T>(IDialogContext context = null) where T : ADialog
        {
            return new OpenDialogMenuAction(typeof(T), context);
        }

        private OpenDialogMenuAction(Type dialogType, IDialogContext context)
        {
            this.dialogType = dialogType;
            this.context = context;
            WaitForClosedDialog = true;
        }

        /// <inheritdoc />
        public void Execute(Action finishedCallback)
        {
            // The dialog is requested before any waiting starts. The context is null when Create
            // was called without one.
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch(new OpenDialogVO(dialogType) {Context = context});

            if (WaitForClosedDialog)
            {
                this.finishedCallback = finishedCallback;
                GlobalContext.GetSignal<DialogClosedSignal>().AddListener(OnDialogClosed);
            }
            else
            {
                finishedCallback.Invoke();
            }
        }

        private void OnDialogClosed(Type dialogType)
        {
            // Closes of other dialog types are ignored and the listener stays attached. The
            // comparison is exact Type equality, so a dialog of a derived type does not count.
            if (dialogType == this.dialogType)
            {
                GlobalContext.GetSignal<DialogClosedSignal>().RemoveListener(OnDialogClosed);
                finishedCallback.TryInvoke();
            }
        }
    }
}
