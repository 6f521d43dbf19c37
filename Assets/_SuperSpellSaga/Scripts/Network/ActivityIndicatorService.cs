/*
 * Shows a busy indicator while the anchors in isEnabled keep it true, waiting
 * activityIndicatorDelay before opening the overlay dialog and keeping it open for at least
 * minActivityIndicatorVisibility. StartIndicator adds an anchor. StopIndicator removes one and
 * returns a promise that CleanUp resolves only once the indicator is fully torn down. The EStates
 * machine, the single timerHandle and minimalDurationReached are shared with the timer callbacks
 * EnableIndicator and FinishDelay. Because of that, a stop that arrives inside the minimum window
 * is parked in DelayInactive until FinishDelay finishes the teardown.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Common.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using RSG;
using Galbezo.Promises;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network
{
    public class ActivityIndicatorService : IService
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ActivityIndicatorService));
        
        /// <summary>
        /// DelayActive waits for the show delay, Active means the dialog is open, and DelayInactive
        /// means every anchor is gone but the minimum visibility has not yet elapsed.
        /// </summary>
        private enum EStates
        {
            Inactive,
            DelayActive,
            Active,
            DelayInactive
        }
        
        private const float activityIndicatorDelay = 0.5f;
        private const float minActivityIndicatorVisibility = 0.5f;
        
        private EStates state = EStates.Inactive;
        private readonly AnchoredBool isEnabled = new AnchoredBool(false);
        private bool minimalDurationReached;

        /// <summary>
        /// Holds whichever timer is pending, either the EnableIndicator delay or the FinishDelay
        /// minimum, so KillTimer can cancel it from any state.
        /// </summary>
        private TimerHandle timerHandle;
        /// <summary>
        /// Resolvers from StopIndicator wait here until CleanUp. resolveList is the scratch copy
        /// CleanUp iterates, so resolver callbacks can add to promises without changing the list
        /// being walked.
        /// </summary>
        private readonly List<IPromiseResolver> promises = new List<IPromiseResolver>();
        private readonly List<IPromiseResolver> resolveList = new List<IPromiseResolver>();

        public IPromise StartIndicator(object anchor)
        {
            if (isEnabled.AddAnchor(anchor))
            {
                LOGGER.LogInfo("Anchor added: {0}. {1} anchors", anchor?.GetType()?.Name, isEnabled.AnchorCount);
                // Timing example in TimerService units: Start at 0 opens the dialog at 0.5 and
                // sets the minimum reached at 1.0. A stop at 0.3 tears down at once, a stop at 0.7
                // waits until 1.0, and a stop at 1.2 is immediate.
                if (isEnabled)
                {
                    if (state == EStates.Inactive)
                    {
                        state = EStates.DelayActive;
                        minimalDurationReached = false;
                        // The overlay toggle is dispatched as soon as the delay starts, before the
                        // dialog exists. EnableIndicator dispatches it again after opening the
                        // dialog.
                        GlobalContext.GetSignal<ToggleOverlaySignal>().Dispatch(indicator: true);
                        timerHandle = GlobalContext.GetService<TimerService>().AddTimer(EnableIndicator, activityIndicatorDelay);
                    }
                    else if (state == EStates.DelayInactive)
                    {
                        // Resuming from DelayInactive leaves the FinishDelay timer running, so the
                        // minimum still completes. Promises queued by the earlier stop stay
                        // pending until a later CleanUp.
                        state = EStates.Active;
                    }
                }
            }

            // Starting never waits, so the returned promise is already resolved.
            return Promise.Resolved();
        }
        
        public IPromise StopIndicator(object anchor)
        {
            Promise promise = new Promise();
            CancelIndicator(anchor, new PromiseResolver(promise));
            return promise;
        }
        
        public IPromise<T> StopIndicator<T>(object anchor, T custom)
        {
            Promise<T> promise = new Promise<T>();
            CancelIndicator(anchor, new PromiseResolver<T>(promise, custom));
            return promise;
        }
        

        private void CancelIndicator(object anchor, IPromiseResolver resolver)
        {
            // The resolver is queued before the anchor is removed, so a stop that leaves other
            // anchors still waits for the final teardown. In the Inactive state DisableIndicator
            // does nothing, so the promise stays queued until some later CleanUp.
            promises.Add(resolver);
            isEnabled.RemoveAnchor(anchor);
            LOGGER.LogInfo("Anchor removed: {0}. {1} anchors", anchor?.GetType()?.Name, isEnabled.AnchorCount);

            if (!isEnabled)
            {
                DisableIndicator();
            }
        }

        private void EnableIndicator()
        {
            state = EStates.Active;
            timerHandle = GlobalContext.GetService<TimerService>().AddTimer(FinishDelay, minActivityIndicatorVisibility);
            GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<OverlayDialog>();
            GlobalContext.GetSignal<ToggleOverlaySignal>().Dispatch(indicator: true);
        }

        private void FinishDelay()
        {
            // The timer has already fired, so it is cleared here to stop KillTimer from removing
            // it again.
            timerHandle = null;
            minimalDurationReached = true;
            // The teardown happens here only if every anchor was released during the minimum
            // window; otherwise the indicator stays Active.
            if (state == EStates.DelayInactive)
            {
                DisableIndicator();
            }
        }

        private void KillTimer()
        {
            if (timerHandle != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timerHandle);
                timerHandle = null; 
            }
        }

        private void DisableIndicator()
        {
            // In DelayActive the dialog was never opened. CleanUp cancels the pending
            // EnableIndicator timer, so a short operation shows no indicator at all.
            if (state == EStates.DelayActive)
            {
                CleanUp();
            }
            else if (state == EStates.Active || state == EStates.DelayInactive)
            {
                if (minimalDurationReached)
                {
                    CleanUp();
                }
                else
                {
                    // Teardown is deferred; FinishDelay sees DelayInactive and calls
                    // DisableIndicator again once minimalDurationReached is true.
                    state = EStates.DelayInactive;
                }
            }
        }

        private void CleanUp()
        {
            KillTimer();
            state = EStates.Inactive;
            GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<OverlayDialog>();
            GlobalContext.GetSignal<ToggleOverlaySignal>().Dispatch(indicator:false, blocker:false);

            // A resolver callback may call StopIndicator and queue more resolvers, which later
            // passes pick up. If a callback calls StartIndicator, the state leaves Inactive and
            // the loop stops after the current batch, leaving new entries for the next teardown.
            while (state == EStates.Inactive && promises.Count > 0)
            {
                resolveList.AddRange(promises);
                promises.Clear();
                foreach (IPromiseResolver resolver in resolveList)
                {
                    resolver.Resolve(null);
                }

                resolveList.Clear();
            }
        }
    }
}
