/*
 * Converts the match clock between ticks, turns and seconds, and schedules callbacks to run on a
 * given tick. Timing queries combine the model's CurrentTick and LastTickTimeStamp with Time.time,
 * using a tick length of TURN_TIME divided by TICKS_PER_TURN. Callbacks are kept per tick in a
 * dictionary. OnMatchTick, which the constructor subscribes to MatchTickSignal, runs and removes
 * the entry for the current tick, and Dispose unsubscribes it and drops all pending callbacks.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.impl;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services
{
    public class MatchTickService : AModelService<MatchStateModel, IMatchStateModel>, IDisposable
    {
        /// <summary>
        /// Maps a tick number to a multicast delegate that holds every callback queued for that
        /// tick.
        /// </summary>
        private readonly Dictionary<int, Action> callbacks;

        public MatchTickService(MatchStateModel model)
            : base(model)
        {
            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);
            callbacks = new Dictionary<int, Action>();
        }

        public void Dispose()
        {
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);
            callbacks.Clear();
        }

        public int GetTicksPerTurn()
        {
            return (int)MatchTypes.TICKS_PER_TURN;
        }

        public ObscuredInt GetFirstTickOfTurn(int turn)
        {
            // Example: with 4 ticks per turn, turn 3 maps to tick 9.
            return (turn - 1) * this.GetTicksPerTurn() + 1;
        }

        public ObscuredFloat GetTimeTilTick(int tick)
        {
            var ticksTilTick = tick - (int)model.CurrentTick;

            // The current tick or any earlier tick yields 0 seconds.
            if (ticksTilTick <= 0)
            {
                return 0f;
            }

            // The result is the whole ticks left minus the time already spent in the current tick.
            // Example: with 0.5 s ticks, current tick 10, target tick 12 and 0.2 s elapsed, this
            // gives 2 × 0.5 − 0.2 = 0.8 s.
            float result = ticksTilTick * (float)this.GetTickDuration() - (float)this.GetPassedTimeOfCurrentTick();
            return result;
        }

        public ObscuredFloat GetTimeTilFutureTick(int tickOffset)
        {
            return GetTimeTilTick((int)model.CurrentTick + tickOffset);
        }

        public ObscuredFloat GetRemainingTimeOfCurrentTick()
        {
            float passedTimeOfCurrentTick = this.GetPassedTimeOfCurrentTick();
            // The result is not clamped, so it turns negative once more than one tick's duration
            // has passed since LastTickTimeStamp.
            return (ObscuredFloat)((float) this.GetTickDuration() - passedTimeOfCurrentTick);
        }

        public ObscuredFloat GetPassedTimeOfCurrentTick()
        {
            return Time.time - this.model.LastTickTimeStamp;
        }

        public ObscuredFloat GetTickDuration(int ticks)
        {
            return ticks * (float)this.GetTickDuration();
        }

        public ObscuredFloat GetTickDuration()
        {
            // The float cast makes this a floating-point division; for example, a 2 s turn with 4
            // ticks gives 0.5 s per tick.
            return (ObscuredFloat)((float)MatchTypes.TURN_TIME / (int)MatchTypes.TICKS_PER_TURN);
        }

        /// <summary>
        /// Tick specific timings
        /// Can be used, if you want to execute your logic in ticks, which is most useful for time critical things. Each callback will be executed on specific ticks
        /// </summary>
        public void DelayCall(int delayInTicks, Action callback)
        {
            // A delay of 0 or less targets the current tick or an earlier one, so the callback
            // runs at once.
            int tickForCallback = (int)this.model.CurrentTick + delayInTicks;
            this.ExecuteInTick(tickForCallback, callback);
        }

        public void StartWithNextTick(Action callback)
        {
            int tickForCallback = (int)this.model.CurrentTick + 1;
            this.ExecuteInTick(tickForCallback, callback);
        }

        public void ExecuteInTick(int tick, Action callback)
        {
            int currentTick = (int)this.model.CurrentTick;

            // Ticks already reached run synchronously instead of being queued, so a callback is
            // only stored for a tick later than the current one.
            if (tick <= currentTick)
            {
                callback.Invoke();
                return;
            }

            Action existingCallbacks;
            if (!this.callbacks.TryGetValue(tick, out existingCallbacks))
            {
                existingCallbacks = callback;
            }
            else
            {
                // Delegates are combined, so the callbacks for one tick run in the order they were
                // added.
                existingCallbacks += callback;
            }

            this.callbacks[tick] = existingCallbacks;
        }

        public void RemoveCallback(int tick, Action callback)
        {
            Action existingCallbacks;
            if (this.callbacks.TryGetValue(tick, out existingCallbacks))
            {
                // Delegate subtraction removes the last matching occurrence, and the tick's entry
                // is deleted once no callbacks remain.
                existingCallbacks -= callback;
                if (existingCallbacks == null)
                {
                    this.callbacks.Remove(tick);
                    return;
                }

                this.callbacks[tick] = existingCallbacks;
            }
        }

        private void OnMatchTick()
        {
            int currentTick = (int)this.model.CurrentTick;

            Action callbacks;
            // Only the entry for exactly the current tick runs. Callbacks scheduled for this tick
            // while it runs execute at once through ExecuteInTick instead of joining this entry,
            // so the following Remove loses nothing.
            if (this.callbacks.TryGetValue(currentTick, out callbacks))
            {
                callbacks.Invoke();
                this.callbacks.Remove(currentTick);
            }
        }
    }
}
