/*
 * Holds a tutorial step until a dialog of type T is in front and accepts input. Execute polls
 * IsInteractible once per frame as a coroutine and ends on the first frame it returns true. It
 * never reads the controller argument.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.MainMenu
{
    /// <summary>
    /// Waits until a dialog of the given type is the foreground dialog and accepts input.
    /// </summary>
    public class WaitForMenuInteractibleTutorialStep<T> : ITutorialStep where T : ADialog
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            while (!IsInteractible())
            {
                yield return null;
            }
        }

        private static bool IsInteractible()
        {
            var dialogController = GlobalContext.GetService<DialogControllerService>().Controller;
            // With no dialog controller yet, the dialog counts as not interactable, so the step
            // keeps waiting instead of failing.
            if (dialogController == null)
            {
                return false;
            }

            // When another dialog type is in front, or none is, the cast gives null and the wait
            // goes on.
            var dialog = dialogController.GetForegroundDialog() as T;
            return dialog != null && dialog.InteractionController.IsInteractable();
        }
    }
}
