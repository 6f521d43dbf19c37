/*
 * Animator state behaviour that mirrors each entered Mecanim state onto Spine by playing that
 * state's clip, by name and with its looping setting, on track 0 of the SkeletonAnimation.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MatchArena.Views
{
    public class SpineAnimatorState : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex);

            // During a transition the clip of the state being entered is the next clip, not the
            // current one; index 0 requires at least one clip.
            var animationClipInfo = animator.IsInTransition(layerIndex)
                ? animator.GetNextAnimatorClipInfo(layerIndex)
                : animator.GetCurrentAnimatorClipInfo(layerIndex);
            var clip = animationClipInfo[0].clip;
            
            var spineSkeletonAnimation = animator.GetComponent<SkeletonAnimation>();
            spineSkeletonAnimation.state.SetAnimation(0, clip.name, clip.isLooping);
        }
    }
}
