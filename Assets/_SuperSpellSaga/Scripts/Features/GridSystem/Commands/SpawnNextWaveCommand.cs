/*
 * Dispatches a wave-spawn signal once for each player the player model returns, in the order the
 * model lists them. The signal is fetched again on each pass of the loop, and an empty player list
 * dispatches nothing.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    using GameUtilities.Communication.Commands.api;
    using GameUtilities.Communication.Registries.impl;
    using Assets._SuperSpellSaga.Scripts.Features.Common.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
    using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;

    public class SpawnNextWaveCommand : ICommand
    {
        public void Execute()
        {
            var players = GlobalContext.GetModel<IPlayerModel>().GetPlayers();
            foreach (var player in players)
            {
                GlobalContext.GetSignal<SpawnNextWaveForPlayerSignal>().Dispatch(player);
            }
        }
    }
}
