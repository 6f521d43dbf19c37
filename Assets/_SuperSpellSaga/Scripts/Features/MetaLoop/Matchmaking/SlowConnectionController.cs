using UnityEngine;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking
{
    /// <summary>
    /// This controller is responsible for showing the SlowConnectionWidget.
    /// It ensures that the widget does not suddenly disappear by overriding the Hide-command: if the widget was not visible
    /// for at least a predefined amount of time, it will remain visible until this amount of time was in fact reached.
    /// </summary>
    public class SlowConnectionController
    {
        private const float MIN_VISIBILITY_TIME = 0.5f;

        private GameObject gameObject;
        private TimerHandle minTimerHandle;
        /// <summary>
        /// Set only by the timer; until then Hide leaves the widget active unless forced.
        /// </summary>
        private bool minimalDurationReached;
        private bool isVisible;

        public SlowConnectionController(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        /// <summary>
        /// Show the widget gameobject.
        /// </summary>
        public void Show()
        {
            // A repeated Show does not restart the minimum-time timer.
            if (isVisible)
            {
                return;
            }

            isVisible = true;
            minimalDurationReached = false;
            gameObject.SetActive(true);
            minTimerHandle = GlobalContext.GetService<TimerService>().AddTimer(OnMinTimerReached, MIN_VISIBILITY_TIME);
        }

        /// <summary>
        /// Hide the widget gameobject.
        /// If not forced, the method will be ignore if it is initiated before minimal visibiity duration as passed.
        /// </summary>
        public void Hide(bool force = false)
        {
            // Cleared even when hiding is deferred, so OnMinTimerReached knows to hide once 0.5
            // seconds have passed.
            isVisible = false;

            if (minimalDurationReached || force)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(minTimerHandle);
                minTimerHandle = null;
                gameObject.SetActive(false);
            }
        }

        private void OnMinTimerReached()
        {
            minimalDurationReached = true;
            minTimerHandle = null;

            // If Show was called again before the timer fired, the widget stays visible.
            if (!isVisible)
            {
                Hide(true);
            }
        }
    }
}
