/*
 * Step that keeps running until the animator is initialized and its current state on the given
 * layer has the given short-name hash. It needs no start work and is never skippable.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class WaitForAnimationStateStep : ISequenceStep
    {
        private readonly Animator animator;
        private readonly int stateHash;
        private readonly int layer;

        public WaitForAnimationStateStep(Animator animator, int layer, int stateHash)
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
            // Compares shortNameHash, so stateHash must be the hash of the bare state name. A
            // layer-qualified full path would never match.
            if (!animator.isInitialized || animator.GetCurrentAnimatorStateInfo(layer).shortNameHash != stateHash)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            return false;
        }
    }
}
