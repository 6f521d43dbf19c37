/*
 * Runs delayed and repeating callbacks against a game clock that UnityUpdateSignal advances.
 * AddTimer records a TimerInfo with its due time and returns a TimerHandle, and RemoveTimer drops
 * every timer whose handle has the same id. Each Update adds the frame's seconds to the clock,
 * then walks a snapshot of the timers. It invokes those that are due, drops one-shot timers and
 * reschedules repeating ones.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Core.Services {
    /// <summary>
    /// Handles compare by id alone, so a different instance with the same id still matches its
    /// timer.
    /// </summary>
    public class TimerHandle {
        private readonly int _id;

        public TimerHandle(int id) {
            this._id = id;
        }

        public override bool Equals(object obj) {
            if (obj is TimerHandle other) {
                return this._id == other._id;
            }

            return false;
        }
        public override int GetHashCode() {
            return this._id;
        }
    }

    class TimerInfo {
        public TimerHandle Handle { get; set; }
        public Delegate Del { get; set; }
        public float Delay { get; set; }
        public bool Repeat { get; set; }
        public bool ExactDelay { get; set; }
        public float NextTrigger { get; set; }
        public object[] Args { get; set;  }
    }
	
	public class TimerService : IService {
		private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(TimerService));
        private bool _bIsRunning = true;
        private float _currentSeconds = 0.0f;
        private int _currentTimerHandleId = 0;
        private List<TimerInfo> _timerList;
        private readonly List<TimerInfo> _timerUpdateList;

        public TimerService() {
            this._timerList = new List<TimerInfo>();
            this._timerUpdateList = new List<TimerInfo>();
            GlobalContext.Signals.Get<UnityUpdateSignal>().AddListener(this.Update);
        }

        public TimerHandle AddTimer(Action aDel, float delay, bool repeat = false, float firstDelay = -1.0f,
            bool exactDelay = false) {
            Delegate del = aDel;
            return this.AddTimer(del, delay, repeat, firstDelay, exactDelay);
        }
        /// <summary>
        /// The generic overloads wrap the action as a Delegate and pass their arguments as the
        /// params array, which DynamicInvoke later spreads over the parameters.
        /// </summary>
        public TimerHandle AddTimer<T1>(Action<T1> aDel, float delay, bool repeat, float firstDelay, bool exactDelay, T1 t1) {
            Delegate del = aDel;
            return this.AddTimer(del, delay, repeat, firstDelay, exactDelay, t1);
        }
        public TimerHandle AddTimer<T1, T2>(Action<T1, T2> aDel, float delay, bool repeat, float firstDelay, bool exactDelay, T1 t1, T2 t2) {
            Delegate del = aDel;
            return this.AddTimer(del, delay, repeat, firstDelay, exactDelay, t1, t2);
        }
        public TimerHandle AddTimer<T1, T2, T3>(Action<T1, T2, T3> aDel, float delay, bool repeat, float firstDelay, bool exactDelay, T1 t1, T2 t2, T3 t3) {
            Delegate del = aDel;
            return this.AddTimer(del, delay, repeat, firstDelay, exactDelay, t1, t2, t3);
        }
        public TimerHandle AddTimer<T1, T2, T3, T4>(Action<T1, T2, T3, T4> aDel, float delay, bool repeat, float firstDelay, bool exactDelay, T1 t1, T2 t2, T3 t3, T4 t4) {
            Delegate del = aDel;
            return this.AddTimer(del, delay, repeat, firstDelay, exactDelay, t1, t2, t3, t4);
        }

        /// <summary>
        /// Returns null, adding no timer, for a null delegate or a negative delay. A negative
        /// firstDelay means delay is used for the first trigger: at clock 10 with delay 2, the
        /// first call is due at 12, while firstDelay 0 makes it due at 10, so it fires on the next
        /// Update.
        /// </summary>
        public TimerHandle AddTimer(Delegate del, float delay, bool repeat = false, float firstDelay = -1.0f, bool exactDelay = false, params object[] args) {
            if (del == null) {
                return null;
            }

            if (delay < 0) {
                return null;
            }

            // Ids are pre-incremented, so the first handle has id 1.
            ++this._currentTimerHandleId;
            var handle = new TimerHandle(this._currentTimerHandleId);
            var timerInfo = new TimerInfo {
                Handle = handle, 
                Del = del, 
                Delay = delay, 
                Repeat = repeat, 
                ExactDelay = exactDelay, 
                NextTrigger = this._currentSeconds + (firstDelay < 0 ? delay : firstDelay),
                Args = args
            };
            this._timerList.Add(timerInfo);
            return handle;
        }

        public void RemoveTimer(TimerHandle timerHandle) {
            // A null handle matches nothing, because Equals returns false for anything that is not
            // a TimerHandle.
            this._timerList.RemoveAll(timer => timer.Handle.Equals(timerHandle));
        }

        public void Update(float seconds) {
            if (!this._bIsRunning) {
                return;
            }

            this._currentSeconds += seconds;

            // The snapshot lets callbacks add or remove timers without changing the list being
            // iterated; timers added during a pass wait for the next Update.
            foreach (var sys in this._timerList) {
                this._timerUpdateList.Add(sys);
            }

            foreach (var timer in this._timerUpdateList) {
                if (this.ExecuteTimer(timer)) {
                    this._timerList.Remove(timer);
                }
            }
            this._timerUpdateList.Clear();
        }

        private bool ExecuteTimer(TimerInfo timer) {
            // A timer is due once the clock reaches NextTrigger, and it fires at most once per
            // Update even if several periods have passed.
            if (timer.NextTrigger > this._currentSeconds) {
                return false;
            }
            timer.Del.DynamicInvoke(timer.Args);
            if (!timer.Repeat) {
                return true;
            }
            // ExactDelay keeps the original schedule: with delay 1, due at 5 and run at 5.3, the
            // next trigger is 6 with it and 6.3 without it.
            timer.NextTrigger = (timer.ExactDelay ? timer.NextTrigger : this._currentSeconds) + timer.Delay;
            return false;
        }

        public static void PrintTimers() {

        }
    }
}
