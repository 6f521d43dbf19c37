/*
 * Enables or blocks player input by dispatching the flag captured at construction, then ends
 * without yielding a frame. Each instance always sends the same value, so blocking input and
 * allowing it again takes one instance with false and another with true.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SetPlayerInputAllowedTutorialStep : ITutorialStep
    {
        private readonly bool inputAllowed;

        public SetPlayerInputAllowedTutorialStep(bool inputAllowed)
        {
            this.inputAllowed = inputAllowed;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<SetInputAllowedSignal>().Dispatch(inputAllowed);
            yield break;
        }
    }
}
