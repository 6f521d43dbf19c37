/*
 * Polls IsInTransition each frame and ends once the main dialog exists and its map tab is no
 * longer transitioning. If that already holds on the first check, the step ends without yielding a
 * frame.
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
    /// Waits until the main dialog is open and its map tab has finished its transition.
    /// </summary>
    public class WaitForMainDialogTransitionTutorialStep : ITutorialStep
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            while (IsInTransition())
            {
                yield return null;
            }
        }

        private static bool IsInTransition()
        {
            var dialogController = GlobalContext.GetService<DialogControllerService>().Controller;
            var mainDialog = dialogController != null ? dialogController.GetDialog<MainDialog>(false) : null;
            // A missing controller or dialog is treated as still in transition, so the step also
            // waits for the main dialog to appear.
            return mainDialog == null || mainDialog.Tabs.MapTab.IsInTransition;
        }
    }
}
