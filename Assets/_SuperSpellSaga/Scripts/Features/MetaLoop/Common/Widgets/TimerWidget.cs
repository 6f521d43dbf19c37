/*
 * Counts elapsed whole seconds upward from zero in a coroutine and shows the count as a localized
 * number. StartTimer stops any running coroutines first, so a restart resets the count to 0.
 * StopTimer or disabling the component marks the timer as not running.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    public class TimerWidget : AWidget
    {
        [SerializeField] protected TextMeshProUGUI timerTxt;

        public int CurrentDuration { get; private set; }

        public bool IsRunning { get; private set; }

        private void OnDisable()
        {
            IsRunning = false;
        }

        public void StartTimer()
        {
            StopTimer();

            CurrentDuration = 0;
            IsRunning = true;

            UpdateUI(CurrentDuration);

            StartCoroutine(PerformTimer());
        }

        public void StopTimer()
        {
            IsRunning = false;
            // Stops every coroutine on this component, not only the timer.
            StopAllCoroutines();
        }

        protected virtual void UpdateUI(int currentDuration)
        {
            timerTxt.SetLocalizedText(new LocalizedNumber(CurrentDuration));
        }

        private IEnumerator PerformTimer()
        {
            WaitForSeconds waitASecond = new WaitForSeconds(1f);
            while (true)
            {
                // The first increment runs right after start, so the display shows 0 and then 1 in
                // the same frame, then rises by 1 each second.
                CurrentDuration++;
                UpdateUI(CurrentDuration);

                yield return waitASecond;
            }
        }
    }
}
