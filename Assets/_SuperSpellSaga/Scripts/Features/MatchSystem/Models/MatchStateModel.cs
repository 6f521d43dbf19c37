/*
 * Plain state holder for the running match: lifecycle state and phase, tick and turn counters,
 * sync and timeout flags, timestamps and the result. The WaitForTick, WaitForTicks and WaitForTurn
 * yields poll its tick and turn counters.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Models.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models
{
    public class MatchStateModel : AModel, IMatchStateModel
    {
        public float MatchStartTime { get; set; }

        public float MatchFinishTime { get; set; }

        public EMatchStates MatchState { get; set; }

        public EMatchPhases MatchPhase { get; set; }

        /// <summary>
        /// Waiting coroutines read this on every check, so advancing it is what releases them.
        /// </summary>
        public ObscuredInt CurrentTick { get; set; }

        public ObscuredInt CurrentTurn { get; set; }

        public ObscuredInt TicksOfTurn { get; set; }

        public ObscuredFloat TurnTimeStamp { get; set; }

        public ObscuredBool IsSynching { get; set; }

        public ObscuredFloat SyncStartTime { get; set; }

        public ObscuredBool TimeOutEnabled { get; set; }

        public float LastTickTimeStamp { get; set; }

        public bool IsMatchRunning { get; set; }

        public MatchResultVO MatchResult { get; set; }
    }
}
