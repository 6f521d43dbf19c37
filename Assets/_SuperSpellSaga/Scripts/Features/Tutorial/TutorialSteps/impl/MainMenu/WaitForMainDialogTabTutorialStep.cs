/*
 * Polls IsAnyTabOpened once per frame and ends as soon as the main dialog exists and reports one
 * of the configured tabs as opened.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu
{
    /// <summary>
    /// Waits until the main dialog is open with one of the given tabs in focus.
    /// </summary>
    public class WaitForMainDialogTabTutorialStep : ITutorialStep
    {
        private readonly EMainDialogTabs[] tabs;

        public WaitForMainDialogTabTutorialStep(params EMainDialogTabs[] tabs)
        {
            // Called without arguments, params yields an empty array; IsAnyTabOpened then always
            // returns false and the step keeps waiting.
            this.tabs = tabs;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            while (!IsAnyTabOpened())
            {
                yield return null;
            }
        }

        private bool IsAnyTabOpened()
        {
            var dialogController = GlobalContext.GetService<DialogControllerService>().Controller;
            // A missing dialog controller or main dialog counts as not opened rather than failing.
            var mainDialog = dialogController != null ? dialogController.GetDialog<MainDialog>(false) : null;
            if (mainDialog == null)
            {
                return false;
            }

            // Tabs are checked in order, and the first opened one ends the search.
            foreach (var tab in tabs)
            {
                if (mainDialog.IsTabOpened(tab))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
