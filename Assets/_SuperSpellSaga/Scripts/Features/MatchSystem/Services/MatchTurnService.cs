/*
 * Converts between turns, ticks and seconds from the match state model, and schedules callbacks
 * for a given turn. Turns and ticks are counted from 1, with TICKS_PER_TURN ticks and TURN_TIME
 * seconds per turn. The constructor registers OnNextTurn as the TurnStart action of the turn phase
 * model. That action runs and removes whatever was queued for the turn that is current when it
 * runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services
{
    public class MatchTurnService : AModelService<MatchStateModel, IMatchStateModel>
    {
        /// <summary>
        /// Maps a turn number to the multicast delegate of callbacks queued for that turn.
        /// </summary>
        private readonly Dictionary<int, Action> callbacks;

        public ObscuredInt TicksPerTurn { get { return MatchTypes.TICKS_PER_TURN; } }
        public ObscuredInt LockStepTurns { get { return MatchTypes.LOCKSTEP_TURNS; } }

        public MatchTurnService(MatchStateModel model) : base(model)
        {
            GlobalContext.GetModel<MatchSystem.Models.api.ITurnPhaseModel>().RegisterAction(Helpers.ETurnPhases.TurnStart, OnNextTurn);
            this.callbacks = new Dictionary<int, Action>();
        }

        public ObscuredInt GetNextLockStepTurn()
        {
            // Example: current turn 5 with LockStepTurns 2 gives turn 7.
            return this.model.CurrentTurn + LockStepTurns;
        }

        public ObscuredInt GetNextTurnStartTick()
        {
            ObscuredInt nextTurn = model.CurrentTurn + 1;
            return GetStartTickOfTurn(nextTurn);
        }

        public ObscuredInt GetTicksTilNextTurn()
        {
            // Example: TicksPerTurn 4 with TicksOfTurn 1 gives 3.
            return TicksPerTurn - model.TicksOfTurn;
        }

        public ObscuredInt GetTicksUntilTurn(int turn)
        {
            int turnsUntilTurn = turn - (int)this.model.CurrentTurn;

            if (turnsUntilTurn > 0)
            {
                // Example: with 4 ticks per turn, 2 turns ahead and 1 tick elapsed in the current
                // turn gives 2 × 4 − 1 = 7.
                return turnsUntilTurn * TicksPerTurn - this.model.TicksOfTurn;
            }

            // The current turn or any past turn gives 0.
            return 0;
        }

        public float GetTimeUntilTurn(int turn)
        {
            int turnsUntilTurn = turn - (int)this.model.CurrentTurn;

            if (turnsUntilTurn > 0)
            {
                // This is the absolute start time of the target turn minus the current time.
                // Example: TurnTimeStamp 100 s, 3 s turns, 2 turns ahead and Time.time 101 give
                // 100 + 6 − 101 = 5 s.
                return this.model.TurnTimeStamp + turnsUntilTurn * this.GetTurnDuration() - Time.time;
            }

            return 0;
        }

        public float GetNextTurnTime()
        {
            // Returns an absolute Time.time value, not a remaining duration.
            return this.model.TurnTimeStamp + this.GetTurnDuration();
        }

        public ObscuredInt GetStartTickOfTurn(ObscuredInt turn)
        {
            // Example: with 4 ticks per turn, turn 1 starts at tick 1 and turn 2 starts at tick 5.
            return this.TicksPerTurn * (turn - 1) + 1;
        }

        public float GetTurnDuration()
        {
            return (float)MatchTypes.TURN_TIME;
        }

        /// <summary>
        /// Turn specific timings
        /// Can be used, if you want to execute your logic in turns. This is the most save option, because there is no way, the turn index was skipped
        /// </summary>
        public void DelayCall(int delayInTurns, Action callback)
        {
            // A delay of zero or less runs the callback at once through ExecuteInTurn.
            int turnForCallback = (int)this.model.CurrentTurn + delayInTurns;
            this.ExecuteInTurn(turnForCallback, callback);
        }
        public void ExecuteInTurn(int turn, Action callback)
        {
            int currentTurn = (int)this.model.CurrentTurn;
            // Turns already reached run synchronously, and only future turns are queued.
            if (turn <= currentTurn)
            {
                callback.Invoke();
                return;
            }

            Action existingCallbacks;
            if (!this.callbacks.TryGetValue(turn, out existingCallbacks))
            {
                existingCallbacks = callback;
            }
            else
            {
                existingCallbacks += callback;
            }

            this.callbacks[turn] = existingCallbacks;
        }
        public void RemoveCallback(int turn, Action callback)
        {
            Action existingCallbacks;
            if (this.callbacks.TryGetValue(turn, out existingCallbacks))
            {
                // Removes the last matching occurrence of the delegate, and deletes the entry once
                // no callbacks remain.
                existingCallbacks -= callback;
                if (existingCallbacks == null)
                {
                    this.callbacks.Remove(turn);
                    return;
                }

                this.callbacks[turn] = existingCallbacks;
            }
        }

        private void OnNextTurn()
        {
            int currentTurn = (int)model.CurrentTurn;

            Action callbacks;
            // Callbacks queued for the current turn while this entry runs execute at once instead
            // of joining it, so the following Remove loses nothing.
            if (this.callbacks.TryGetValue(currentTurn, out callbacks))
            {
                callbacks.Invoke();
                this.callbacks.Remove(currentTurn);
            }
        }
    }
}
