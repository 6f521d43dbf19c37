/*
 * A placeholder ad: on open it fills a progress bar over Duration (3 by default), then calls the
 * context callback and closes itself.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.UISystem.View.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.GameToolBox.UnityUtilities.Coroutines;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdDummy
{
    public class AdDummyDialog : ADialog
    {
        public class Context : IDialogContext
        {
            public System.Action Callback;
        }

        public ProgressBar ProgressBar;

        public int Duration = 3;

        protected override void OnOpen()
        {
            base.OnOpen();
            StartCoroutine(Play());
        }

        /// <summary>
        /// Left empty so the back button cannot dismiss the dummy ad before its callback runs.
        /// </summary>
        protected override void OnBackButtonPressed()
        {}

        private IEnumerator Play()
        {
            yield return StartCoroutine(Coroutines.Progress(Duration, ProgressBar.SetProgress));
            // The dialog must be opened with a Context whose Callback is set, because this code
            // reads both without checks.
            var context = GetContext<Context>();
            context.Callback();
            RequestClose();
        }
    }
}
