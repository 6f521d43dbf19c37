/*
 * Fires an inspector-assigned UnityEvent when a match ends with an outcome chosen by three flags,
 * judged from the local player's side. The listener is added in Start and removed in OnDestroy.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.Features.AnimationSystem.Match
{
    public class MatchEndTrigger : MonoBehaviour
    {
        [SerializeField] private bool triggerOnVictory;
        [SerializeField] private bool triggerOnDraw;
        [SerializeField] private bool triggerOnDefeat;

        [SerializeField] private UnityEvent onTrigger;

        /// <summary>
        /// Exposes the event so code can add listeners besides the ones set in the inspector.
        /// </summary>
        public UnityEvent OnTrigger => onTrigger;

        private void Start()
        {
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
        }

        protected void OnDestroy()
        {
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            // A draw is checked first, so Winner and Loser are read only for decided results. If
            // neither the winner nor the loser is the local player, nothing fires.
            if (result.IsDraw)
            {
                if (triggerOnDraw)
                {
                    Trigger();
                }
            }
            else if ((result.Winner.IsLocalPlayer && triggerOnVictory) ||
                     (result.Loser.IsLocalPlayer && triggerOnDefeat))
            {
                Trigger();
            }
        }

        private void Trigger()
        {
            onTrigger.Invoke();
        }
    }
}
