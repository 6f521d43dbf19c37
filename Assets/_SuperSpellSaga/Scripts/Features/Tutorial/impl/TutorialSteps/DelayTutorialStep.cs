/*
 * Holds the tutorial sequence for a fixed time: Execute yields a single WaitForSeconds, so the
 * controller moves on only after that many seconds of scaled game time.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class DelayTutorialStep : ITutorialStep
    {
        private readonly float delay;

        public DelayTutorialStep(float delay)
        {
            this.delay = delay;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            yield return new WaitForSeconds(delay);
        }
    }
}
