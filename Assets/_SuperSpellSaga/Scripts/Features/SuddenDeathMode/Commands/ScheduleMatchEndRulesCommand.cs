/*
 * Schedules the match-end timing from the game mode's sudden-death and draw ticks through
 * MatchTickService. Each positive tick gets a ten-step countdown before it, only the sudden-death
 * tick also gets a start callback, and if either tick is set the match time-out is enabled. The
 * scheduled callbacks check TimeOutEnabled when they run, so turning the time-out off later
 * silences them.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SuddenDeathMode.Commands
{
    public class ScheduleMatchEndRulesCommand : ICommand
    {
        public void Execute()
        {
            Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api.IGameMode gameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode;
            int suddenDeathTick = gameMode.MatchPhaseSuddenDeathTick;
            
            if(suddenDeathTick > 0)
            {
                CreateCountdown(suddenDeathTick);
                GlobalContext.GetService<MatchTickService>().ExecuteInTick(suddenDeathTick, OnStartSuddenDeath);
            }

            if (gameMode.MatchPhaseDrawTick > 0)
            {
                CreateCountdown(gameMode.MatchPhaseDrawTick);
            }

            if (suddenDeathTick > 0 || gameMode.MatchPhaseDrawTick > 0)
            {
                GlobalContext.GetSignal<SetMatchTimeOutEnabledSignal>().Dispatch(true);
            }
        }

        private void CreateCountdown(int suddenDeathTick)
        {
            const int SECONDS_TO_COUNTDOWN = 10;
            const int SECONDS = 5;
            const int ONE_SECOND_IN_TICK = 2;

            for (int i = 0; i < SECONDS_TO_COUNTDOWN; i++)
            {
                int seconds = i + 1;
                // Step n fires n * 5 * 2 = 10n ticks before the target, so for a target of 300,
                // seconds 1 runs at tick 290 and seconds 10 at tick 200. Each iteration declares
                // its own seconds, so every lambda reports its own value.
                GlobalContext.GetService<MatchTickService>().ExecuteInTick(suddenDeathTick - seconds * SECONDS * ONE_SECOND_IN_TICK, () => OnReportCountdown(seconds));
            }
        }

        private void OnStartSuddenDeath()
        {
            if (GlobalContext.GetModel<IMatchStateModel>().TimeOutEnabled)
            {
                GlobalContext.GetSignal<StartSuddenDeathModeSignal>().Dispatch();
            }
        }

        private void OnReportCountdown(int seconds)
        {
            if (GlobalContext.GetModel<IMatchStateModel>().TimeOutEnabled)
            {
                GlobalContext.GetSignal<SuddenDeathCountdownSignal>().Dispatch(seconds);
            }
        }
    }
}
