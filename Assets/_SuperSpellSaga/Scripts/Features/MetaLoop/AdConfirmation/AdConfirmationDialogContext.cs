/*
 * Carries the callback that AdConfirmationDialog calls with true on confirm and false on abort.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdConfirmation
{
    public class AdConfirmationDialogContext : IDialogContext
    {
        public Action<bool> ResultCallback;
    }
}
