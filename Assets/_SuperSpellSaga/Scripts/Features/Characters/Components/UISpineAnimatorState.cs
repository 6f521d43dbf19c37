/*
 * Mirrors Animator state changes onto a Spine SkeletonGraphic: on entering a state, it plays the
 * Spine animation named after the Animator clip on the configured track and copies the clip's
 * looping flag.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Characters.Components
{
  public class UISpineAnimatorState : StateMachineBehaviour {

    [SerializeField]
    private int trackIndex;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
      base.OnStateEnter(animator, stateInfo, layerIndex);
      AnimationClip animationClip = null;
      // During a transition the next clip is the one being entered, so it takes precedence over
      // the current clip.
      if(animator.GetNextAnimatorClipInfoCount(layerIndex) > 0) {
        animationClip = animator.GetNextAnimatorClipInfo(layerIndex)[0].clip;

      }
      else{
        animationClip = animator.GetCurrentAnimatorClipInfo(layerIndex)[0].clip;
      }
      animator.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(trackIndex, animationClip.name, animationClip.isLooping);
    }
  }
}
