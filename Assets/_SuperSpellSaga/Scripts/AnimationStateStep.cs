/*
 * Sequence step that waits for an Animator layer to enter a given state and then leave it.
 * StartStep records whether the layer is already in that state, UpdateStep polls the layer, and
 * Skip can push the state to its end with animation events muted.
 */
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using UnityEngine;

public class AnimationStateStep : ISequenceStep
{
    private readonly Animator animator;
    private readonly int stateHash;
    private readonly int layer;
    private readonly bool skipable;

    public bool StopAudio { get; set; }

    /// <summary>
    /// Once set, any other state hash on the layer ends the step on that update.
    /// </summary>
    private bool hasEnteredState = false;

    public AnimationStateStep(Animator animator, int layer, string stateName, bool skipable) : this(animator, layer, Animator.StringToHash(stateName), skipable)
    {
    }

    public AnimationStateStep(Animator animator, int layer, int stateHash, bool skipable = true)
    {
        this.animator = animator;
        this.layer = layer;
        this.stateHash = stateHash;
        this.skipable = skipable;
    }

    public void StartStep()
    {
        hasEnteredState = GetCurrentStateHash() == stateHash;
    }

    public EStepStates UpdateStep(float deltaTime)
    {
        int animCurrStateHash = GetCurrentStateHash();

        if (hasEnteredState)
        {
            if (animCurrStateHash != stateHash)
            {
                return EStepStates.Finished;
            }
        }
        else
        {
            hasEnteredState = (animCurrStateHash == stateHash);
        }

        return EStepStates.Running;
    }

    /// <summary>
    /// During a transition the destination state's hash is used, so the state counts as entered, or
    /// left, as soon as a transition toward or away from it begins. An uninitialized animator
    /// yields 0.
    /// </summary>
    private int GetCurrentStateHash()
    {
        if (!animator.isInitialized)
            return 0;

        return !animator.IsInTransition(layer) ? animator.GetCurrentAnimatorStateInfo(layer).shortNameHash : animator.GetNextAnimatorStateInfo(layer).shortNameHash;
    }

    public bool Skip()
    {
        if (skipable)
        {
            // no audio
            if (StopAudio)
                SoundUtility.StopAllSounds(animator);

            // Animation events are muted for the jump so the skipped part of the clip fires none,
            // and the previous setting is restored afterwards.
            bool oldFireEvents = animator.fireEvents;
            animator.fireEvents = false;

            animator.Play(stateHash, layer, 0.999f); // go to end
            // The zero update applies the Play at 0.999 normalized time, and the huge update then
            // runs the state past its end.
            animator.Update(0f);
            animator.Update(float.MaxValue);

            animator.fireEvents = oldFireEvents;
        }
        return skipable;
    }
}
