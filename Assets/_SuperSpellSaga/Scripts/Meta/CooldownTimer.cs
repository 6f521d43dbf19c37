using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta
{
    /// <summary>
    /// Counts TimeLeft (seconds) down on the realtime timer while running; it stops by itself at 0.
    /// Listeners subscribe to TimeLeft.
    /// </summary>
    public class CooldownTimer
    {
        public Observable<float> TimeLeft { get; set; }

        public bool IsRunning { get; private set; }

        /// <summary>
        /// The remaining time as clock text, read when called.
        /// </summary>
        public ILocalizedText LocalizedTime => new LocalizedTimer(TimeSpan.FromSeconds(TimeLeft != null ? TimeLeft.Value : 0f));

        public void Start(int seconds)
        {
            if (TimeLeft == null)
            {
                TimeLeft = new Observable<float>();
            }
            TimeLeft.Value = seconds;
            Start();
        }

        /// <summary>
        /// Starting a running timer does nothing, so it never ticks twice per frame.
        /// </summary>
        public void Start()
        {
            if (IsRunning)
            {
                return;
            }
            if (TimeLeft == null)
            {
                TimeLeft = new Observable<float>();
            }
            IsRunning = true;
            GlobalContext.GetService<RealtimeTimerService>().AddListener(UpdateTime);
        }

        public void Stop()
        {
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            GlobalContext.GetService<RealtimeTimerService>().RemoveListener(UpdateTime);
        }

        private void UpdateTime(float deltaTime)
        {
            float timeLeft = Math.Max(TimeLeft.Value - deltaTime, 0f);
            if (timeLeft <= 0f)
            {
                Stop();
            }
            TimeLeft.Value = timeLeft;
        }
    }
}
