/*
 * Turns automatic wave spawning on or off through one flag on the wave model; unlike the card
 * count, it takes no player.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class SetWaveAutoSpawningCommand : ICommand<ObscuredBool>
    {
        private readonly GridWaveModel model;

        public SetWaveAutoSpawningCommand(GridWaveModel model)
        {
            this.model = model;
        }

        public void Execute(ObscuredBool autoSpawn)
        {
            model.AutoSpawnWaves = autoSpawn;
        }
    }
}
