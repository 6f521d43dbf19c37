/*
 * Requests a clear of every player's grid by dispatching ClearGridSignal once per player, each
 * with a Clear destroy event tied to that player.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.VOs;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Commands
{
    public class ClearAllGridsCommand : ICommand
    {
        /// <summary>
        /// The config binds this command both to ClearAllGridsSignal and, as a parameterless
        /// command, to MatchFinishedSignal.
        /// </summary>
        public void Execute()
        {
            foreach (var player in GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                GlobalContext.GetSignal<ClearGridSignal>()
                    .Dispatch(player,
                        new GridEntryDestroyEventVO(EDestructionSources.Clear, player, null));
            }
        }
    }
}
