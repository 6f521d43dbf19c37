/*
 * Drives a show/hide Animator through its IsVisible bool parameter and records the last value in
 * IsVisible. Show and Hide only change the parameter when the requested state differs from
 * IsVisible, while ShowImmediately and HideImmediately jump straight to a named state and leave
 * both IsVisible and the parameter unchanged.
 */
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents;

namespace Assets._SuperSpellSaga.Scripts.Features.Emotes.UI
{
    public class VisbilityAnimator : MonoBehaviour
    {
        public bool IsVisible { get; private set; }
        
        [SerializeField]
        private bool immediatelyVisible;

        [SerializeField]
        private Animator animator;
        
        [SerializeField]
        private AnimatorEventDispatcher eventDispatcher;

        /// <summary>
        /// State name hashes are computed once and reused by the immediate calls.
        /// </summary>
        private static class AnimatorStates
        {
            public static readonly int Visible = Animator.StringToHash("Visible");
            public static readonly int Hidden = Animator.StringToHash("Hidden");
        }

        private void Awake()
        {
            // The serialized starting value seeds both IsVisible and the animator parameter.
            SetVisible(immediatelyVisible);
        }

        public void Show()
        {
            if(!IsVisible)
                SetVisible(true);
        }

        public void Hide()
        {
            if(IsVisible)
                SetVisible(false);
        }

        public void ShowImmediately()
        {
            animator.Play(AnimatorStates.Visible);
        }

        public void HideImmediately()
        {
            animator.Play(AnimatorStates.Hidden);
        }

        private void SetVisible(bool isVisible)
        {
            IsVisible = isVisible;
            animator.SetBool("IsVisible", isVisible);
        }
    }
}
