/*
 * Stores how many cards a wave holds for one player, writing the given ObscuredInt into that
 * player's data in the wave model.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Commands.api;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class SetCardsPerWaveCommand : ICommand<SuperSpellPlayer, ObscuredInt>
    {
        private readonly GridWaveModel model;

        public SetCardsPerWaveCommand(GridWaveModel model)
        {
            this.model = model;
        }

        public void Execute(SuperSpellPlayer player, ObscuredInt amount)
        {
            // Any earlier count for this player is overwritten.
            model.GetPlayerData(player).WaveCardCount = amount;
        }
    }
}
