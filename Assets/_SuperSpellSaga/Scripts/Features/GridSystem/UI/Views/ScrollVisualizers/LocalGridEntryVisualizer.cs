/*
 * Shared base for entry visualizers on the local grid. Setting an attachment colours the selection
 * background and fills the selection border renderers from the mana type's match definition, then
 * subscribes to the attachment's invalid-interaction and candidate-state signals. A cast event
 * either plays the cast at once, when the execution turn is the current turn, or starts a
 * staggered lock-in whose delay grows with the entry's position in the spell chain. Cast and
 * invalid handling both stop the shaker before driving the animator.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchInputSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views.ScrollVisualizers
{
    public class LocalGridEntryVisualizer<T> : AGridEntryVisualizer<T> where T : class, IGridEntryAttachment
    {
        #region Inspector Variables

        [SerializeField]
        private SpriteRenderer selectionBackground;
        [SerializeField]
        private SpriteRenderer[] selectionBorder;

        #endregion

        #region Set

        protected override void SetAttachment(T attachment)
        {
            base.SetAttachment(attachment);

            var manaService = GlobalContext.GetService<ManaService>();
            var manaType = attachment.ManaType;
            var definition = manaService.GetMatchDefinition(manaType);

            selectionBackground.color = definition.SelectionBackgroundColor;

            // One border renderer per frame: with three renderers and two frames, the first two
            // show frames 0 and 1 and the third is hidden.
            for (var i = 0; i < selectionBorder.Length; ++i)
            {
                if (i < definition.SelectionBorderFrames.Length)
                {
                    selectionBorder[i].gameObject.SetActive(true);
                    selectionBorder[i].sprite = definition.SelectionBorderFrames[i];
                }
                else
                {
                    selectionBorder[i].gameObject.SetActive(false);
                }
            }

            attachment.InteractionEventDispatcher.InvalidInteractionSignal.AddListener(OnInvalidInteraction);
            attachment.InteractionEventDispatcher.CandidateStateUpdatedSignal.AddListener(OnCandiateStateUpdated);
        }

        protected virtual void OnCandiateStateUpdated(ECandidateStates candidateState)
        {
            animator.SetCandidateState(candidateState);
        }

        #endregion

        #region On Set

        protected override void OnCast(ISpellChain spellChain, ObscuredInt executionTurn)
        {
            shaker.StopShaking();

            var matchState = GlobalContext.GetModel<IMatchStateModel>();
            // On the current turn the cast plays immediately, including CastConfirmed.
            if (matchState.CurrentTurn == executionTurn)
            {
                animator.Cast();
            }
            else
            {
                var matchService = GlobalContext.GetService<MatchTurnService>();
                var castTick = matchService.GetStartTickOfTurn(executionTurn);

                // Despite its name, currentTurn holds CurrentTick, so castTick - currentTurn is a
                // count of ticks.
                var currentTurn = matchState.CurrentTick;
                // The time left until the cast tick is split evenly across the chain. If those
                // ticks convert to 2 s and the chain has 4 entries, each step is 0.5 s, and the
                // entry at index 2 locks in after 1 s.
                var cooldown = (float)GlobalContext.GetService<MatchTickService>().GetTickDuration(castTick - currentTurn) / spellChain.ChainLength;
                // Index 0 gets no delay, so the chain's first entry locks in at once.
                var index = spellChain.IndexOf(Attachment.GridEntry);

                animator.StartCasting(cooldown * index);
            }
        }

        protected virtual void OnInvalidInteraction()
        {
            shaker.StopShaking();
            animator.TriggerInvalidInteraction();
        }

        #endregion
    }
}
