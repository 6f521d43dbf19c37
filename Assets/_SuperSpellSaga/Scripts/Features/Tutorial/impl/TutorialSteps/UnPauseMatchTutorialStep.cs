/*
 * Releases a match pause by dispatching false with the anchor object supplied at construction,
 * then completes without waiting a frame; it mirrors PauseMatchTutorialStep, which sends true on
 * the same signal.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class UnPauseMatchTutorialStep : ITutorialStep
    {
        private readonly object pauseAnchor;

        public UnPauseMatchTutorialStep(object pauseAnchor)
        {
            this.pauseAnchor = pauseAnchor;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<RequestMatchPauseSignal>().Dispatch(false, pauseAnchor);
            yield break;
        }
    }
}
