/*
 * Dispatches a request to spawn the next wave and completes in the same frame; it does not wait
 * for the spawn itself, which is what WaitForNextWaveTutorialStep does for the local player.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SpawnNextWaveTutorialStep : ITutorialStep
    {
        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<SpawnNextWaveSignal>().Dispatch();
            yield break;
        }
    }
}
