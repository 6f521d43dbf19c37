/*
 * Rebuilds the per-player input state table. It clears it and adds a fresh PlayerInputState for
 * each player in the player model. ExecutePlayerActionsCommand indexes this table by action owner,
 * so it must run before any actions execute.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using GameUtilities.Communication.Commands.api;
using Registries = GameUtilities.Communication.Registries;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.Commands
{
    public class SetupMatchInputSystemCommand : ICommand
    {
        private readonly MatchPlayerInputModel inputModel;

        public SetupMatchInputSystemCommand(MatchPlayerInputModel inputModel)
        {
            this.inputModel = inputModel;
        }

        public void Execute()
        {
            // Clearing first makes a rerun replace all earlier states instead of adding to them.
            inputModel.InputStates.Clear();
            foreach (SuperSpellPlayer player in Registries.impl.GlobalContext.GetModel<IPlayerModel>().GetPlayers())
            {
                inputModel.InputStates.Add(player, new PlayerInputState(player));
            }
        }
    }
}
