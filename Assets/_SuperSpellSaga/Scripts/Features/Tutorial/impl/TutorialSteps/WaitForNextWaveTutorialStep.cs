/*
 * Blocks until a card wave spawns for the local player. Execute subscribes to the wave-spawned
 * signal and checks a flag each frame. OnWaveSpawned clears the flag only for the local player, so
 * waves spawned for other players are ignored. Only waves spawned after Execute starts count.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.api;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Controllers.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.impl.TutorialSteps
{
    public class WaitForNextWaveTutorialStep : ITutorialStep
    {
        private bool waitingForWaveSpawn;
        
        public IEnumerator Execute(ITutorialController controller)
        {
            // Set on each run so that a reused instance waits for a fresh wave.
            waitingForWaveSpawn = true;
            // Listen to every wave until one spawns for the local player, then stop listening.
            GlobalContext.GetSignal<CardWaveSpawnedSignal>().AddListener(OnWaveSpawned);
            
            while (waitingForWaveSpawn)
            {
                yield return null;
            }

            GlobalContext.GetSignal<CardWaveSpawnedSignal>().RemoveListener(OnWaveSpawned);
        }

        private void OnWaveSpawned(SuperSpellPlayer player)
        {
            if (player.IsLocalPlayer) waitingForWaveSpawn = false;
        }
    }
}
