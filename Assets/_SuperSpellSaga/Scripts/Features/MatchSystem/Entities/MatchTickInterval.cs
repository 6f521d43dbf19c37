/*
 * Repeats a signal every TickInterval match ticks by chaining one-shot callbacks on
 * MatchTickService. Each Tick dispatches TickSignal and, while running, schedules the next
 * callback at the current tick plus the interval. NextTick holds the tick of the pending callback,
 * which lets Stop remove exactly that registration. Start does nothing when the interval is
 * already running, and Dispose only stops it.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using System;
using UnityUtilities.Communication.Signals.api;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities
{
    public class MatchTickInterval : IDisposable
    {
        public ObscuredBool IsRunning { get; private set; }
        public ObscuredInt TickInterval { get; private set; }
        public ObscuredInt NextTick { get; private set; }

        public ISignal TickSignal => this.tickSignal;

        private readonly Signal tickSignal;

        /// <summary>
        /// With a start tick the interval runs at once and first fires at startTick; NextTick is
        /// set to startTick until that first fire.
        /// </summary>
        public MatchTickInterval(ObscuredInt startTick, ObscuredInt tickInterval) : this(tickInterval)
        {
            this.IsRunning = true;
            this.NextTick = startTick;
            GlobalContext.GetService<MatchTickService>().ExecuteInTick(startTick, this.Tick);
        }

        /// <summary>
        /// Creates a stopped interval; nothing is scheduled until Start is called.
        /// </summary>
        public MatchTickInterval(ObscuredInt tickInterval)
        {
            this.TickInterval = tickInterval;
            this.tickSignal = new Signal();
        }

        public void Start()
        {
            if (!this.IsRunning)
            {
                this.IsRunning = true;
                this.PrepareNextTick();
            }
        }

        public void Stop()
        {
            this.IsRunning = false;
            // The removal uses NextTick, so it cancels the registration made by the latest
            // scheduling, or startTick when the first constructor has not fired yet.
            GlobalContext.GetService<MatchTickService>().RemoveCallback((int)NextTick, Tick);
        }

        public void Dispose()
        {
            this.Stop();
        }

        private void Tick()
        {
            tickSignal.Dispatch();
            // If a TickSignal listener calls Stop, IsRunning is already false here and no further
            // tick is scheduled.
            if (this.IsRunning)
            {
                this.PrepareNextTick();
            }
        }

        private void PrepareNextTick()
        {
            // The next tick is computed from CurrentTick at scheduling time, not from the previous
            // NextTick. For example, CurrentTick 40 with an interval of 5 gives a NextTick of 45.
            this.NextTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick + this.TickInterval;
            GlobalContext.GetService<MatchTickService>().ExecuteInTick((int) this.NextTick, Tick);
        }
    }
}
