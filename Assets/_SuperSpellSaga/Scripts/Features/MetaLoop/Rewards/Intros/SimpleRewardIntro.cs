/*
 * Drives a reward intro with an Animator. The animator stays disabled until Play enables it and
 * starts the Intro state. Hide sets the Hide trigger, and leaving the Hide state disables the
 * animator again and reports completion through OnFinished. The non-generic class fixes the setup
 * type to the base interface.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
    using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
    using UnityEngine;
    using UnityUtilities.Animation;
    using UnityUtilities.Animation.AnimationEvents.Helpers;

    public class SimpleRewardIntro : SimpleRewardIntro<IRewardIntroSetup>
    {

    }

    public class SimpleRewardIntro<T> : RewardIntro<T> where T : IRewardIntroSetup
    {
        private static readonly int IntroState = Animator.StringToHash("Intro");
        private static readonly int HideState = Animator.StringToHash("Hide");

        /// <summary>
        /// Has the same name as the Hide state, but it is used as a trigger parameter that requests
        /// the transition into that state.
        /// </summary>
        private static readonly int HideTrigger = Animator.StringToHash("Hide");

        [SerializeField]
        private Animator animator;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            this.animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, HideState, this.OnAnimationFinished);

            this.animator.enabled = false;
        }

        protected void OnAnimationFinished()
        {
            this.animator.enabled = false;
            this.OnFinished();
        }

        protected override void Play()
        {
            this.animator.enabled = true;
            this.animator.Play(IntroState);
        }

        public override void Hide()
        {
            this.animator.SetTrigger(HideTrigger);
        }
    }
}
