/*
 * Sequence step that fires an Animator trigger. With no wait data it finishes on its first update.
 * With wait data it keeps Running until the layer's current state matches the given hash, or with
 * Inverse, until the state differs from it. Skip always returns false.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing.Steps
{
    public class AnimationTriggerStep : ISequenceStep
    {
        private readonly Animator animator;
        private readonly string trigger;
        private readonly StepStateWaitData waitForState;
        private bool updated = false;
        
        public AnimationTriggerStep(Animator animator, string trigger, StepStateWaitData optionalWaitForState = null)
        {
            this.animator = animator;
            this.trigger = trigger;
            this.waitForState = optionalWaitForState;
        }

        public void StartStep()
        {
            animator.SetTrigger(trigger);
            // Reset on every start, so the inverse check again needs one update before it can
            // pass.
            updated = false;
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            var done = true;
            if (waitForState != null)
            {
                if (waitForState.Inverse)
                {
                    // Requires an earlier update, so the earliest an inverse wait can finish is
                    // the second UpdateStep call.
                    done = updated && animator.GetCurrentAnimatorStateInfo(waitForState.Layer).shortNameHash != waitForState.StateHash;
                }
                else
                {
                    done = animator.GetCurrentAnimatorStateInfo(waitForState.Layer).shortNameHash == waitForState.StateHash;
                }
            }

            updated = true;
            
            if (!done)
                return EStepStates.Running;
            
            return EStepStates.Finished;
        }
        
        public bool Skip()
        {
            return false;
        }
    }
}
