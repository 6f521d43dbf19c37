/*
 * Polls a provider for a count of request updates and announces changes. Update asks the provider,
 * and every answer or failure schedules the next call one interval later through the TimerService.
 * Returning from background triggers an immediate call. Only one request runs at a time, guarded
 * by isUpdating, and SupportRequestUpdateSignal is dispatched only when the received count differs
 * from UpdateCount. Dispose drops both the background listener and the pending timer.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Support.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Support.Helpers
{

    public class RequestUpdateController : IDisposable
    {

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(RequestUpdateController));

        private readonly IRequestUpdateProvider updateProvider;
        private readonly TimeSpan updateInterval;

        /// <summary>
        /// Set while a provider call is outstanding and cleared in both callbacks, so calls to
        /// Update in between are ignored rather than queued.
        /// </summary>
        private bool isUpdating;

        private TimerHandle timerHandle;

        /// <summary>
        /// Starts at 0, so a first answer of 0 changes nothing and dispatches no signal.
        /// </summary>
        public int UpdateCount
        {
            get;
            private set;
        }

        public RequestUpdateController(IRequestUpdateProvider updateProvider, TimeSpan updateInterval)
        {
            this.updateProvider = updateProvider;
            this.updateInterval = updateInterval;

            GlobalContext.GetSignal<GameFromBackgroundSignal>().AddListener(OnReturnFromBackground);
        }

        public void Dispose()
        {
            GlobalContext.GetSignal<GameFromBackgroundSignal>().RemoveListener(OnReturnFromBackground);

            ClearTimer();
        }

        /// <summary>
        /// refresh goes straight to the provider: the timer path passes true and the
        /// return-from-background path passes false.
        /// </summary>
        public void Update(bool refresh)
        {
            if (isUpdating)
            {
                return;
            }

            isUpdating = true;

            // Removes the pending scheduled call so that polling restarts from this request
            // instead of also firing from the old timer.
            ClearTimer();

            updateProvider.ProvideUpdateCount(refresh).Done(OnUpdateCountReceived, OnUpdateFailed);
        }

        private void OnReturnFromBackground(TimeSpan backgroundTime)
        {
            Update(false);
        }

        private void OnUpdateCountReceived(int newUpdateCount)
        {
            isUpdating = false;

            if (newUpdateCount != UpdateCount)
            {
                UpdateCount = newUpdateCount;
                GlobalContext.GetSignal<SupportRequestUpdateSignal>().Dispatch();
            }

            // Rescheduling after success and failure alike keeps polling alive; with the
            // five-minute interval SupportService passes, the timer is set to 300 seconds.
            ScheduleUpdate();
        }

        private void OnUpdateFailed(Exception exception)
        {
            isUpdating = false;

            LOGGER.LogWarning("Updating failed: {0}", exception);

            ScheduleUpdate();
        }

        private void ScheduleUpdate()
        {
            ClearTimer();

            timerHandle = GlobalContext.GetService<TimerService>().AddTimer(OnTimerFinished, (float)updateInterval.TotalSeconds);
        }

        private void ClearTimer()
        {
            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
            }
        }

        private void OnTimerFinished()
        {
            Update(true);
        }

    }

}
