/*
 * Replaces GameObject activation with an Animator: Show and Hide set the Animator bools Animate
 * and IsVisible. Progress comes back through animation state start events, which record the
 * current state. OnShowFinished is called when the Visible state starts and OnHideFinished when
 * Hidden starts. IsVisible reports the last requested visibility rather than a finished animation;
 * IsCompletelyVisible reports the latter.
 */
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.View.impl
{
    [RequireComponent(typeof(Animator))]
    public class AnimatedWidgetVisualizer : WidgetVisualizer, IAnimationStateEventListener
    {
        /// <summary>
        /// Hashes of state short names, compared against the stateShortNameHash of incoming events.
        /// </summary>
        public static class AnimationStates
        {
            public static readonly int Showing = Animator.StringToHash("Show");

            public static readonly int Hidden = Animator.StringToHash("Hidden");

            public static readonly int Hiding = Animator.StringToHash("Hide");

            public static readonly int Visible = Animator.StringToHash("Visible");
        }

        private Animator animator;

        private bool isVisible;

        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponent<Animator>();
                }
                return animator;
            }
        }

        public int CurrentAnimationState { get; private set; }

        public override bool IsVisible => isVisible;

        public bool IsCompletelyVisible => CurrentAnimationState == AnimationStates.Visible;

        /// <summary>
        /// Seeds the requested visibility from the GameObject's active flag and the current state
        /// from animator layer 0.
        /// </summary>
        protected virtual void Awake()
        {
            isVisible = base.IsVisible;
            CurrentAnimationState = Animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        }

        /// <summary>
        /// Animate is set to the negation of instant before the visibility bool changes.
        /// </summary>
        public override void Show(bool instant)
        {
            SetAnimating(!instant);
            SetVisibility(isVisible: true);
        }

        public override void Hide(bool instant)
        {
            SetAnimating(!instant);
            SetVisibility(isVisible: false);
        }

        /// <summary>
        /// The tiny animator step processes the instant hide before the animated show parameters
        /// are set. Without it, both bool changes would be seen in one evaluation and the hide
        /// would be skipped.
        /// </summary>
        public override void HideAndAnimateShow()
        {
            Hide(instant: true);
            Animator.Update(Mathf.Epsilon);
            Show(instant: false);
        }

        /// <summary>
        /// Only Started events count. Each finish hook fires when its end state begins, so the Show
        /// and Hide states only update CurrentAnimationState.
        /// </summary>
        void IAnimationStateEventListener.OnStateEventOccured(EAnimatorStateEventTypes stateEventTypes, int stateShortNameHash)
        {
            if (stateEventTypes == EAnimatorStateEventTypes.Started)
            {
                CurrentAnimationState = stateShortNameHash;
                if (CurrentAnimationState == AnimationStates.Visible)
                {
                    OnShowFinished();
                }
                else if (CurrentAnimationState == AnimationStates.Hidden)
                {
                    OnHideFinished();
                }
            }
        }

        private void SetVisibility(bool isVisible)
        {
            this.isVisible = isVisible;
            Animator.SetBool("IsVisible", isVisible);
        }

        private void SetAnimating(bool isAnimating)
        {
            Animator.SetBool("Animate", isAnimating);
        }

        protected virtual void OnShowFinished()
        {
        }

        protected virtual void OnHideFinished()
        {
        }
    }
}
