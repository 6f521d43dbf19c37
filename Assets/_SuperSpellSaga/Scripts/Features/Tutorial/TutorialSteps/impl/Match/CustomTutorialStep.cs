/*
 * Tutorial step that runs arbitrary code: Execute invokes the OnExecuteStep listeners
 * synchronously and ends without waiting a frame. Create wraps a single UnityAction into such a
 * step.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.Match
{
    public class CustomTutorialStep : ITutorialStep
    {
        public UnityEvent OnExecuteStep = new UnityEvent();

        public IEnumerator Execute (ITutorialController controller)
        {
            this.OnExecuteStep.Invoke();
            
            yield break;
        }

        public static CustomTutorialStep Create (UnityAction action)
        {
            CustomTutorialStep step = new CustomTutorialStep();
            step.OnExecuteStep.AddListener(action);
            return step;
        }
    }
}
