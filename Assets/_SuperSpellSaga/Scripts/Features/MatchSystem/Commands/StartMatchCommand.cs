/*
 * Starts a match by marking the match state model as running, setting the phase to STARTED and
 * dispatching MatchStartedSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Commands
{
    public class StartMatchCommand : ICommand
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(StartMatchCommand));

        private readonly MatchStateModel model;

        public StartMatchCommand(MatchStateModel model)
        {
            this.model = model;
        }

        public void Execute()
        {
            // A start request while the match is already running is logged as an error and
            // ignored; SetMatchPhaseCommand clears this flag on GAME_OVER.
            if (model.IsMatchRunning)
            {
                LOGGER.LogError("[StartMatchCommand] Match already started!");
                return;
            }

            LOGGER.LogInfo("[StartMatchCommand] Match started!");
            model.IsMatchRunning = true;
            // The phase is written directly rather than through SetMatchPhaseCommand, so no
            // MatchStateUpdatedSignal is sent for STARTED and that command's GAME_OVER guard does
            // not apply here.
            model.MatchPhase = EMatchPhases.STARTED;

            GlobalContext.GetSignal<MatchStartedSignal>().Dispatch();
        }
    }
}
