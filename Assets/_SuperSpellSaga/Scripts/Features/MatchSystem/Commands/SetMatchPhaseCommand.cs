/*
 * Moves the match state model to a new match phase and broadcasts MatchStateUpdatedSignal, with
 * GAME_OVER treated as a final phase.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class SetMatchPhaseCommand : ICommand<EMatchPhases>
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SetMatchPhaseCommand));

        private readonly MatchStateModel model;

        public SetMatchPhaseCommand(MatchStateModel model)
        {
            this.model = model;
        }

        public void Execute(EMatchPhases phase)
        {
            // Once GAME_OVER is set, every later request is rejected with a warning, so the phase
            // never leaves that state through this command.
            if (model.MatchPhase == EMatchPhases.GAME_OVER)
            {
                LOGGER.LogWarning("Game is over. Can not change the phase anymore!");
                return;
            }

            // Requesting the current phase again changes nothing and dispatches no signal.
            if (phase != model.MatchPhase)
            {
                model.MatchPhase = phase;

                if (phase == EMatchPhases.GAME_OVER)
                {
                    // Reaching GAME_OVER also clears IsMatchRunning, so a later StartMatchCommand
                    // passes its running check.
                    model.IsMatchRunning = false;
                }

                // The model is updated before dispatch, so listeners read the new phase.
                GlobalContext.GetSignal<MatchStateUpdatedSignal>().Dispatch(phase);
            }
        }
    }
}
