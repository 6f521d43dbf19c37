using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Signals.Menu;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    /// <summary>
    /// Marks the running menu tutorial as finished at this point of its sequence by advancing the
    /// tutorial progress.
    /// </summary>
    public class NotifyFinishedTutorialStep : ITutorialStep
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<IncremenetTutorialProgressSignal>().Dispatch();
            yield break;
        }
    }
}
