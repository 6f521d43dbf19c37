/*
 * Plays a typing effect on a label while enabled. A TimerService timer is registered with duration
 * plus delay (2 + 1 = 3 seconds by default), and its action clears the text and tweens ". . ."
 * back in over duration seconds. Disabling removes the timer through its handle.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.WidgetControllers
{
    public class DoTweenTextController : MonoBehaviour
    {
        [SerializeField] private string targetText = ". . .";
        [SerializeField] private TextMeshProUGUI textToUpdate;
        [SerializeField] private float duration = 2.0f;
        [SerializeField] private float delay = 1.0f;

        TimerHandle timer;
        
        private void OnEnable()
        {
            timer = GlobalContext.GetService<TimerService>().AddTimer (() =>
            {
                textToUpdate.text = "";
                textToUpdate.DOText(". . .", duration);
            }, duration + delay, true);
        }

        private void OnDisable()
        {
            // Pairs with the AddTimer in OnEnable, so each enable leaves a single registered
            // timer.
            GlobalContext.GetService<TimerService>().RemoveTimer(timer);
        }
    }
}
