/*
 * Drives a Spine skeleton graphic with an Animator, switching the skeleton's freeze and enabled
 * flags together. The skeleton starts hidden. Intro, outro and hide make it visible, and it is
 * switched off only when the animator enters Hidden.
 */
using Spine.Unity;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.AdPresentation
{
    public class CelestialAnimator : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private SkeletonGraphic skeleton;

        private static readonly int IntroState = Animator.StringToHash("Intro");
        private static readonly int HiddenState = Animator.StringToHash("Hidden");
        private static readonly int IsInOutro = Animator.StringToHash("IsInOutro");

        private void Awake()
        {
            SetVisible(false);
            animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, HiddenState, OnHidden);
        }

        public void PlayIntro()
        {
            SetVisible(true);
            animator.SetBool(IsInOutro, false);
            // Steps the animator once so the IsInOutro change is evaluated before Intro restarts
            // at normalized time 0.
            animator.Update(Mathf.Epsilon);
            animator.Play(IntroState, 0, 0);
        }

        public void PlayOutro()
        {
            SetVisible(true);
            animator.SetBool(IsInOutro, true);
        }

        public void Hide()
        {
            // Keeps the skeleton drawing while the hide animation plays; the Hidden state's
            // listener turns it off at the end.
            SetVisible(true);
            animator.SetBool(IsInOutro, false);
        }

        public void HideInstantly()
        {
            // Jumps straight to Hidden, whose entry listener then disables the skeleton.
            animator.Play(HiddenState, 0, 0);
        }

        private void SetVisible(bool visible)
        {
            skeleton.freeze = !visible;
            skeleton.enabled = visible;
        }

        private void OnHidden()
        {
            SetVisible(false);
        }
    }
}
