/*
 * Pauses or resumes bots by dispatching the stored flag, true to pause and false to resume, and
 * ends without yielding a frame. The flag is fixed at construction, so pausing and later resuming
 * takes two instances.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SetBotPauseTutorialStep : ITutorialStep
    {
        private readonly bool isPaused;

        public SetBotPauseTutorialStep(bool isPaused)
        {
            this.isPaused = isPaused;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<PauseBotsSignal>().Dispatch(isPaused);
            yield break;
        }
    }
}
