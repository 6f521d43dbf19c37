/*
 * Links animator states to Spine animations for a map boss. SetState forces the animator into the
 * numbered state. Listeners registered in Awake then react as each named state is entered by
 * playing the matching looping skeleton animation. The instant flag passed to SetState sets
 * whether that animation blends in over transitionDuration or switches at once.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets {
    public class MapBossVisuals : MonoBehaviour {
        [SerializeField] private AdvancedAnimator animator;
        [SerializeField] private Spine.Unity.SkeletonAnimation skeletonAnimation;
        [SerializeField] private float transitionDuration = 1f;
        /// <summary>
        /// Kept from the last SetState call and read later, when the state-enter callbacks run
        /// PlayAnimation.
        /// </summary>
        private bool instant;

        #region Unity Life Cycle

        private void Awake() {
            animator.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "Locked", OnEnterLockedState);
            animator.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "Active", OnEnterActiveState);
            animator.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "Finish", OnEnterFinishState);
            animator.Animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "Finished", OnEnterFinishedState);
        }

        #endregion

        public void SetState(EMapBossStates state, bool instant) {
            this.instant = instant;
            // The trigger and the integer are set together, so the animator leaves its current
            // state and goes to the one selected by State.
            animator.SetTrigger("ForceState");
            animator.SetInteger("State", (int) state);
        }

        private void OnEnterActiveState() {
            PlayAnimation("active");
        }

        private void OnEnterLockedState() {
            PlayAnimation("inactive");
        }

        private void OnEnterFinishState() {
            PlayAnimation("done");
        }

        /// <summary>
        /// Plays the same "done" animation as Finish, but freezes it on its first pose by setting
        /// the time scale to zero.
        /// </summary>
        private void OnEnterFinishedState() {
            PlayAnimation("done");
            skeletonAnimation.AnimationState.TimeScale = 0;
        }
        
        private void PlayAnimation(string animationName) {
            // The time scale is reset first, so a skeleton frozen by the Finished state plays
            // again when it enters another state.
            skeletonAnimation.AnimationState.TimeScale = 1;
            // The animation loops on track 0. For example, with instant false and
            // transitionDuration 1, it blends from the previous animation over one second.
            skeletonAnimation.state.SetAnimation(0, animationName, true).MixDuration = instant ? 0 : transitionDuration;
        }
    }
}
