/*
 * Requests a match pause by dispatching true together with the anchor object supplied at
 * construction, then completes without waiting a frame; UnPauseMatchTutorialStep sends the same
 * signal with false and its own anchor, so the two steps are paired through the anchors they are
 * given.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class PauseMatchTutorialStep : ITutorialStep
    {
        private readonly object pauseAnchor;

        public PauseMatchTutorialStep(object pauseAnchor)
        {
            this.pauseAnchor = pauseAnchor;
        }
        
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<RequestMatchPauseSignal>().Dispatch(true, pauseAnchor);
            yield break;
        }
    }
}
