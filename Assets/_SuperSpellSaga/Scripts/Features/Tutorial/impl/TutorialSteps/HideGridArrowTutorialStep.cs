/*
 * Hides the grid path hint by dispatching the hide signal and finishes at once; yield break ends
 * the coroutine without waiting a frame, so the controller can move straight to the next step.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class HideGridArrowTutorialStep : ITutorialStep
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<HideGridPathSignal>().Dispatch();
            yield break;
        }
    }
}
