/*
 * Tutorial step that wraps an existing enumerator and yields it from Execute, so the group runs
 * nested and the step ends when the group does.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match
{
    public class GroupedTutorialStep : ITutorialStep
    {
        private readonly IEnumerator groupEnumerator;
        
        public GroupedTutorialStep (IEnumerator groupEnumerator)
        {
            this.groupEnumerator = groupEnumerator;
        }

        public IEnumerator Execute (ITutorialController controller)
        {
            // The same enumerator instance is yielded on every call; once it has run out, a second
            // Execute finds it finished.
            yield return this.groupEnumerator;
        }
    }
}
