/*
 * Changes GameState.State and announces the change. Setting the state it already has does nothing:
 * nothing is logged and GameStateUpdatedSignal is not dispatched, so listeners only hear real
 * transitions.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Commands
{
    public class UpdateGameStateCommand : ICommand<EGameStates>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UpdateGameStateCommand));
        private readonly GameState gameState;

        public UpdateGameStateCommand(GameState gameState)
        {
            this.gameState = gameState;
        }

        public void Execute(EGameStates newState)
        {
            if (newState != gameState.State)
            {
                LOGGER.LogInfo("Game state updated: {0}", newState);
                gameState.State = newState;
                GlobalContext.GetSignal<GameStateUpdatedSignal>().Dispatch();
            }
        }
    }
}
