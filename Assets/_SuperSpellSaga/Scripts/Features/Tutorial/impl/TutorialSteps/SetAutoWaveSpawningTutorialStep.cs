/*
 * Dispatches the automatic wave spawning flag given at construction and completes in the same
 * frame; while spawning is set to false, SpawnNextWaveTutorialStep is a step that dispatches a
 * wave spawn request explicitly.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class SetAutoWaveSpawningTutorialStep : ITutorialStep
    {
        private readonly bool autoSpawn;

        public SetAutoWaveSpawningTutorialStep(bool autoSpawn)
        {
            this.autoSpawn = autoSpawn;
        }

        public IEnumerator Execute(ITutorialController controller)
        {
            GlobalContext.GetSignal<SetWaveAutoSpawningSignal>().Dispatch(autoSpawn);
            yield break;
        }
    }
}
