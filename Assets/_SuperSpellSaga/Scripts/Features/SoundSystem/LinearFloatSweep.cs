/*
 * Moves a float linearly from a start value to a target over a duration in fixed ticks driven by
 * TimerService, passing each step to a callback with the handle and a done flag. StartFadeOut
 * schedules the first tick. Each Update adds a new timer for the next tick until the remaining
 * time runs out, then reports the exact target with done set to true. Stop removes the pending
 * timer.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SoundSystem {

    public class LinearFloatSweep<THandle> {
        private THandle handle;
        private Action<THandle, float, bool> callback;
        private float leftTime;
        private readonly float tickTime = 0.2f;
        private readonly float duration;
        private readonly float startValue;
        private readonly float targetValue;

        private TimerHandle tickHandle;

        public LinearFloatSweep( Action<THandle, float, bool> callback, THandle handle, float startValue, float targetValue, float duration, float tickTime = 0.2f ) {
            this.callback = callback;
            this.handle = handle;
            this.startValue = startValue;
            this.targetValue = targetValue;
            this.duration = duration;
            this.leftTime = duration;
            this.tickTime = tickTime;
        }

        public void StartFadeOut() {
            tickHandle = GlobalContext.GetService<TimerService>().AddTimer( Update, tickTime );
        }

        public void Stop() {
            if( tickHandle != null )
                GlobalContext.GetService<TimerService>().RemoveTimer( tickHandle );
        }

        private void Update() {
            leftTime -= tickTime;

            if( leftTime <= 0 ) {
                GlobalContext.GetService<TimerService>().RemoveTimer( tickHandle );
                tickHandle = null;
                callback( handle, targetValue, true );
            } else {
                // For example, with start 1, target 0, duration 1 and tick 0.2, the first tick
                // leaves 0.8 and gives 0 - 0.8 * (0 - 1) = 0.8, and the next ones give 0.6, 0.4
                // and 0.2. The tick that reaches zero or below sends the target instead.
                var current = targetValue - ( (leftTime / duration) * (targetValue - startValue) );
                callback( handle, current, false );
                tickHandle = GlobalContext.GetService<TimerService>().AddTimer( Update, tickTime );
            }

        }

    }
}
