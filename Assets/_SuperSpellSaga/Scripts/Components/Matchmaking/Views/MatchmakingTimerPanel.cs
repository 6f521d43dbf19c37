/*
 * Shows the number of seconds since the panel started, counting up from 0 once per second. The
 * counting coroutine runs until the object is destroyed.
 */
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components.Matchmaking.Views
{
    public class MatchmakingTimerPanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI timerTxt;

        private void Start()
        {
            StartCoroutine(Timer());
        }

        protected void OnDestroy()
        {
            StopAllCoroutines();
        }

        private IEnumerator Timer()
        {
            var currentSeconds = 0;
            // A single WaitForSeconds is reused for every step. The count is shown before each
            // wait, so 0 appears at once and each later number one second after the one before.
            var wait = new WaitForSeconds(1);
            while (true)
            {
                timerTxt.SetLocalizedText(new LocalizedNumber(currentSeconds));
                yield return wait;
                currentSeconds++;
            }
        }
    }
}
