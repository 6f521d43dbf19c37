using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Runs the given coroutine method as the step; the step ends when that coroutine ends.
    /// </summary>
    public class DelegatedTutorialStep : ITutorialStep
    {
        private readonly Func<IEnumerator> routine;

        public DelegatedTutorialStep(Func<IEnumerator> routine)
        {
            this.routine = routine;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            return routine();
        }
    }
}
