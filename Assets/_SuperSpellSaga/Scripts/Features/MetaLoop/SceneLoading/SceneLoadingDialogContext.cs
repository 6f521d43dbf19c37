/*
 * Options for SceneLoadingDialog: Async shows the loading bar container, ShouldUpdate starts the
 * animated count on open, and the callback runs once the dialog has opened. The defaults are true,
 * true and null.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SceneLoading
{
    public class SceneLoadingDialogContext : IDialogContext
    {
        public Action DialogVisibleCallback;
        public bool Async;
        public bool ShouldUpdate;

        public SceneLoadingDialogContext(bool async = true, bool update = true, Action dialogVisibleCallback = null)
        {
            DialogVisibleCallback = dialogVisibleCallback;
            Async = async;
            ShouldUpdate = update;
        }
    }
}
