/*
 * Gives a grid entry one signal per interaction event: candidate state changes, joining or leaving
 * a spell chain, cast, consumption, use by an effect, invalid interaction, and reaching its
 * position. Each public method only dispatches its matching signal with the given arguments.
 * Listeners subscribe through the read-only ISignal properties, while dispatching stays inside
 * this class.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
    using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
    using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
    using UnityUtilities.Communication.Signals.api;
    using UnityUtilities.Communication.Signals.impl;

    public class GridEntryInteractionEventDispatcher
    {
        /// <summary>
        /// UpdateGridCandidatesCommand sends IsCandidate or None here for every entry of the local
        /// grid on each refresh.
        /// </summary>
        private readonly Signal<ECandidateStates> candidateUpdatedSignal = new Signal<ECandidateStates>();
        public ISignal<ECandidateStates> CandidateStateUpdatedSignal { get { return candidateUpdatedSignal; } }
        private readonly Signal<ISpellChain> addedToSpellChainSignal = new Signal<ISpellChain>();
        public ISignal<ISpellChain> AddedToSpellChainSignal { get { return addedToSpellChainSignal; } }
        private readonly Signal removedFromSpellChainSignal = new Signal();
        public ISignal RemovedFromSpellChainSignal { get { return removedFromSpellChainSignal; } }
        private readonly Signal<SpellCastVO> onConsumedSignal = new Signal<SpellCastVO>();
        public ISignal<SpellCastVO> OnConsumedSignal { get { return onConsumedSignal; } }
        private readonly Signal usedByEffectSignal = new Signal();
        public ISignal UsedByEffectSignal { get { return usedByEffectSignal; } }
        /// <summary>
        /// Carries the chain together with the execution turn number passed to OnCast.
        /// </summary>
        private readonly Signal<ISpellChain, ObscuredInt> castSignal = new Signal<ISpellChain, ObscuredInt>();
        public ISignal<ISpellChain, ObscuredInt> CastSignal { get { return castSignal; } }
        private readonly Signal invalidInteractionSignal = new Signal();
        public ISignal InvalidInteractionSignal { get { return invalidInteractionSignal; } }
        private readonly Signal entryReachedPositionSignal = new Signal();
        public ISignal EntryReachedPositionSignal { get { return entryReachedPositionSignal; } }

        /// <summary>
        /// Dispatches the state even if it matches the previous one; no last value is stored here.
        /// </summary>
        public void SetCandidateState(ECandidateStates candidateState)
        {
            candidateUpdatedSignal.Dispatch(candidateState);
        }

        public void OnAddedToSpellChain(ISpellChain spellChain)
        {
            addedToSpellChainSignal.Dispatch(spellChain);
        }

        public void OnRemovedFromSpellChain()
        {
            removedFromSpellChainSignal.Dispatch();
        }

        public void OnCast(ISpellChain spellChain, ObscuredInt executionTurn)
        {
            castSignal.Dispatch(spellChain, executionTurn);
        }

        public void OnUsedByEffect()
        {
            usedByEffectSignal.Dispatch();
        }

        /// <summary>
        /// The SpellCastVO is passed to listeners unchanged.
        /// </summary>
        public void OnConsumed(SpellCastVO spellCastVo)
        {
            onConsumedSignal.Dispatch(spellCastVo);
        }

        public void OnInvalidInteraction()
        {
            invalidInteractionSignal.Dispatch();
        }

        public void OnEntryReachedPosition()
        {
            entryReachedPositionSignal.Dispatch();
        }

        /// <summary>
        /// Empties the listener lists of all eight signals, so every subscriber must register again
        /// to hear later events.
        /// </summary>
        public void ClearListeners()
        {
            candidateUpdatedSignal.ClearListeners();
            addedToSpellChainSignal.ClearListeners();
            removedFromSpellChainSignal.ClearListeners();
            castSignal.ClearListeners();
            invalidInteractionSignal.ClearListeners();
            onConsumedSignal.ClearListeners();
            usedByEffectSignal.ClearListeners();
            entryReachedPositionSignal.ClearListeners();
        }
    }
}
