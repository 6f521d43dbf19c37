/*
 * Model of match progress: start and finish times, state and phase, current tick and turn with
 * turn timing, sync status, timeout flag and the final match result.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api
{
    public interface IMatchStateModel : IModel
    {
        float MatchStartTime { get; }

        float MatchFinishTime { get; }

        EMatchStates MatchState { get; }

        EMatchPhases MatchPhase { get; }

        ObscuredInt CurrentTick { get; }

        ObscuredInt CurrentTurn { get; }

        ObscuredInt TicksOfTurn { get; }

        ObscuredFloat TurnTimeStamp { get; }

        /// <summary>
        /// IsSynching, SyncStartTime and MatchResult are the only settable members; every other
        /// member is read-only.
        /// </summary>
        ObscuredBool IsSynching { get; set; }

        ObscuredFloat SyncStartTime { get; set; }

        ObscuredBool TimeOutEnabled { get; }

        float LastTickTimeStamp { get; }

        bool IsMatchRunning { get; }

        MatchResultVO MatchResult { get; set; }
    }
}
