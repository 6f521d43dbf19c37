using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    /// <summary>
    /// Waits until a card wave spawns for the local player.
    /// </summary>
    public class WaitForNextWaveTutorialStep : ITutorialStep
    {
        private bool waitingForWaveSpawn;
        
        public IEnumerator Execute(ITutorialController controller)
        {
            waitingForWaveSpawn = true;
            // AddListenerOnce: if the first wave to spawn belongs to the opponent, the listener is
            // used up and this loop never ends.
            GlobalContext.GetSignal<CardWaveSpawnedSignal>().AddListenerOnce(OnWaveSpawned);
            
            while (waitingForWaveSpawn)
            {
                yield return null;
            }
        }

        private void OnWaveSpawned(SuperSpellPlayer player)
        {
            if (player.IsLocalPlayer) waitingForWaveSpawn = false;
        }
    }
}
