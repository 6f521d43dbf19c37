/*
 * Countdown driven by RealtimeTimerService ticks. SetSecondsLeft stores a clamped value: a
 * positive value registers the tick listener once, and zero unregisters it and raises OnFinished.
 * Each tick subtracts the elapsed time, raises OnUpdated, and stops and finishes when the count
 * reaches zero. Reset and Dispose stop the timer and drop every subscriber.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs
{
    public class Cooldown : ICooldown, IDisposable
    {
        public event Action OnStarted;
        public event Action<TimeSpan> OnUpdated;
        public event Action OnFinished;

        public float SecondsLeft { get; private set; }
        public bool IsRunning { get; private set; }

        public bool HasCooldown { get { return SecondsLeft > 0; } }
        public TimeSpan TimeLeft { get { return TimeSpan.FromSeconds(SecondsLeft); } }

        public Cooldown()
        {
            SecondsLeft = 0;
            IsRunning = false;
        }

        public void Reset()
        {
            Stop();

            // Clearing the events after stopping means later SetSecondsLeft calls notify nobody
            // until handlers are attached again.
            OnStarted = null;
            OnUpdated = null;
            OnFinished = null;
        }

        public void Dispose()
        {
            Reset();
        }

        public void SetSecondsLeft(float seconds)
        {
            // Negative input counts as zero, and an unchanged value raises no events. For example,
            // SetSecondsLeft(5) while at 5 does nothing, and SetSecondsLeft(-3) from 4 gives 0, an
            // update, a stop and a finish.
            seconds = Mathf.Max(seconds, 0);
            if (seconds != SecondsLeft)
            {
                SecondsLeft = seconds;
                OnUpdated.TryInvoke(TimeSpan.FromSeconds(SecondsLeft));

                if (SecondsLeft > 0)
                {
                    Start();
                }
                else
                {
                    Stop();
                    OnFinished.TryInvoke();
                }
            }
        }

        private void Stop()
        {
            IsRunning = false;
            // Stop is also called when the timer is not running, such as during Reset.
            GlobalContext.GetService<RealtimeTimerService>().RemoveListener(UpdateTime);
        }

        private void Start()
        {
            // This guard keeps a running timer from registering a second listener or raising
            // OnStarted again when the value changes.
            if (IsRunning)
            {
                return;
            }

            IsRunning = true;
            OnStarted.TryInvoke();
            GlobalContext.GetService<RealtimeTimerService>().AddListener(UpdateTime);
        }

        private void UpdateTime(float deltaTime)
        {
            SecondsLeft -= deltaTime;
            // Clamping keeps the value from going negative: with 0.3 left and a 0.5 tick, the
            // result is 0 rather than -0.2.
            SecondsLeft = Mathf.Max(SecondsLeft, 0);
            OnUpdated.TryInvoke(TimeSpan.FromSeconds(SecondsLeft));

            if (SecondsLeft <= 0)
            {
                Stop();
                OnFinished.TryInvoke();
            }
        }
    }
}
