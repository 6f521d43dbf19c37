/*
 * Base intro view that drives an Animator through intro and outro and reports their ends through
 * two callbacks. PlayIntro and PlayOutro run the subclass start hooks first, then change the
 * animator. Animator state events fire the finished hooks; subclasses that override them must call
 * through, or the callbacks stop firing.
 */
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchIntro
{
    public class MatchIntroView : MonoBehaviour
    {
        private static readonly int IsVisible = Animator.StringToHash("IsVisible");
        private Action introFinishedCallback;
        private Action outroFinishedCallback;

        [SerializeField]
        private Animator animator;

        private void Awake()
        {
            // Kept disabled until PlayIntro, so the animation does not start on its own.
            animator.enabled = false;
            // The intro counts as finished when the Loading state is entered, and the outro when
            // the Outro state is left.
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "Loading", OnIntroFinished);
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "Outro", OnOutroFinished);
        }

        /// <summary>
        /// Sets the callbacks.
        /// </summary>
        /// <param name="introFinishedCallback">The callback.</param>
        public void SetCallbacks(Action introFinishedCallback, Action outroFinishedCallback)
        {
            this.introFinishedCallback = introFinishedCallback;
            this.outroFinishedCallback = outroFinishedCallback;
        }

        public void PlayIntro()
        {
            OnIntroStart();

            animator.enabled = true;
            animator.SetBool(IsVisible, true);
            // Restarts the Intro state from its first frame on layer 0.
            animator.Play("Intro", 0, 0f);
        }

        public void PlayOutro()
        {
            OnOutroStart();
            // Clearing IsVisible hands the outro over to the animator's transitions.
            animator.SetBool(IsVisible, false);
        }

        public virtual void Setup() { }

        protected virtual void OnIntroFinished()
        {
            introFinishedCallback.TryInvoke();
        }

        protected virtual void OnOutroFinished()
        {
            outroFinishedCallback.TryInvoke();
        }

        protected virtual void OnOutroStart() { }

        protected virtual void OnIntroStart() { }
    }
}
