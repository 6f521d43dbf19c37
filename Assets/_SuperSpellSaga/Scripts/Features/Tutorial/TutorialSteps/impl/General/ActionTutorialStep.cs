/*
 * Wraps a delegate as a tutorial step, which invokes it once and then yields null a single time
 * before finishing.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    public class ActionTutorialStep : ITutorialStep
    {
        private readonly Action action;

        public ActionTutorialStep(Action action)
        {
            this.action = action;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            // Runs on the first MoveNext, before any yield; a null action throws here.
            action();
            yield return null;
        }
    }
}
