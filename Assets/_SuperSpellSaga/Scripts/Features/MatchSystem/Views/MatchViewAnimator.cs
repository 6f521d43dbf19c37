/*
 * Shows or hides this object through its Animator's "IsVisible" bool as global match signals
 * arrive: visible when a match starts, hidden when it finishes. Awake caches the Animator before
 * Start subscribes, so the handlers never see it unset.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.VOs;
using impl = GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Views
{
    [RequireComponent(typeof(Animator))]
    public class MatchViewAnimator : MonoBehaviour
    {
        private Animator animator;
        private void Awake()
        {
            animator = GetComponent<Animator>();    
        }

        private void Start()
        {
            //Match
            impl.GlobalContext.GetSignal<MatchStartedSignal>().AddListenerOnce(OnMatchStarted);
            impl.GlobalContext.GetSignal<MatchFinishedSignal>().AddListenerOnce(OnMatchFinished);
        }

        private void OnMatchStarted()
        {
            animator.SetBool("IsVisible", true);
        }

        /// <summary>
        /// The match result is ignored, so the view hides whatever the outcome.
        /// </summary>
        private void OnMatchFinished(MatchResultVO matchResultVo)
        {
            animator.SetBool("IsVisible", false);
        }

        /// <summary>
        /// Both handlers use the cached Animator, so they are unsubscribed when this object is
        /// destroyed.
        /// </summary>
        protected void OnDestroy()
        {
            //Match
            impl.GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            impl.GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);
        }
    }
}
