/*
 * Fetches the Google advertising id through the Adjust SDK and hands it to SystemService as the
 * device id, with a timeout of `duration`. The Adjust result, a synchronous exception and the
 * timer all race to call Finish, and `hasBeenFinished` lets only the first of them proceed. As a
 * result, `finishedCallback` runs at most once. Callers use the static Provide method. The
 * instance is held only by the delegates passed to the timer and to Adjust.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.LoadingScreen
{
    public class DeviceIdProvider
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(DeviceIdProvider));

        private readonly Action finishedCallback;
        private readonly float duration;
        
        /// <summary>
        /// Set by the first Finish call. Later results, timer ticks or exceptions then do nothing
        /// except log.
        /// </summary>
        private bool hasBeenFinished;
        
        /// <summary>
        /// Handle of the timeout timer. It is nulled once the timer is removed, so ClearTimer is
        /// safe to call more than once.
        /// </summary>
        private TimerHandle handle;

        public static void Provide(Action finishedCallback, float duration)
        {
            new DeviceIdProvider(finishedCallback, duration).FetchId();
        }
        
        private DeviceIdProvider(Action finishedCallback, float duration)
        {
            this.finishedCallback = finishedCallback;
            this.duration = duration;
        }

        private void FetchId()
        {
 
            
            // The timer starts before the Adjust request. The timeout then still applies if the
            // Adjust callback never arrives.
            handle = GlobalContext.GetService<TimerService>().AddTimer(OnTimerFinished, duration, false, -1);

            try
            {
                // The callback may run later, after the timer already fired. It checks
                // `hasBeenFinished` so that a late id does not override the device id after the
                // caller has moved on.
                com.adjust.sdk.Adjust.getGoogleAdId(result =>
                {
                    if (!hasBeenFinished)
                    {
                        GlobalContext.GetService<SystemService>().OverrideDeviceId(result);
                        Finish();
                    }
                    else
                    {
                        // A late id is discarded. The device id stays whatever SystemService had
                        // before.
                        LOGGER.LogWarning("Adjust id arrived after duration!");
                    }
                });
            }
            catch (Exception e)
            {
                // A synchronous failure finishes at once, so the caller does not wait for the full
                // timeout.
                LOGGER.LogException("Failed to fetch gps_adid", e);
                Finish();
            }
        }

        private void OnTimerFinished()
        {
            LOGGER.LogWarning("Timer finished!");
            Finish();
        }

        /// <summary>
        /// Shared exit for all three outcomes. It removes the timer before invoking the callback,
        /// so OnTimerFinished cannot fire a second time after an early success.
        /// </summary>
        private void Finish()
        {
            if (hasBeenFinished)
            {
                return;
            }
            
            hasBeenFinished = true;

            ClearTimer();
            
            finishedCallback?.Invoke();
        }

        private void ClearTimer()
        {
            if (handle!=null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(handle);
                handle = null;
            }
        }
    }
}
