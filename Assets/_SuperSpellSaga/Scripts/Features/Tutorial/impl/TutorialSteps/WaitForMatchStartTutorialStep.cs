/*
 * Blocks the tutorial until the match state model reports the match as running, checking once per
 * frame; if the match is already running, the coroutine ends at once without yielding.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForMatchStartTutorialStep : ITutorialStep
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            while (!GlobalContext.GetModel<IMatchStateModel>().IsMatchRunning)
            {
                yield return null;
            }
        }
    }
}
