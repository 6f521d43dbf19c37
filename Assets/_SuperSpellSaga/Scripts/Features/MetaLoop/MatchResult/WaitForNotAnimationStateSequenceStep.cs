/*
 * Step that keeps running while the animator is uninitialized or still in the given state on the
 * layer. It finishes on the first update after that state has been left, and it can never be
 * skipped.
 */
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class WaitForNotAnimationStateSequenceStep : ISequenceStep
    {
        private readonly Animator animator;
        private readonly int stateHash;
        private readonly int layer;

        public WaitForNotAnimationStateSequenceStep(Animator animator, int layer, int stateHash)
        {
            this.animator = animator;
            this.layer = layer;
            this.stateHash = stateHash;
        }

        public void StartStep()
        {
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            // An animator that is not yet initialized counts as still being in the state, so the
            // step cannot finish before the animator has run.
            if (!animator.isInitialized || animator.GetCurrentAnimatorStateInfo(layer).shortNameHash == stateHash)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            return false;
        }
    }
}
