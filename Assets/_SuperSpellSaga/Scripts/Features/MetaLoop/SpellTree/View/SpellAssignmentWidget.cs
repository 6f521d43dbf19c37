/*
 * Animates a spell card from its resting place onto a deck slot. StartAssigning resets the card to
 * its home parent, shows the spell and its category icon, and sets IsAssigning. AssignToSlot
 * tweens the card to the slot. When the tween finishes, OnMoveCompleted runs the caller's
 * callback, returns the card home and calls EndAssigning. EndAssigning can also be called directly
 * to cancel: it kills the tween and clears both animator flags.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellTree.View
{
    public class SpellAssignmentWidget : AWidget
    {
        #region Inspector fields
        [SerializeField]
        private Image categoryIcon = default!;
        [SerializeField]
        private Animator animator = default!;
        [SerializeField]
        private float moveDuration = 1f;
        [SerializeField]
        private Ease moveEase = default!;
        [SerializeField]
        private SpellWidget spellWidget = default!;
        #endregion

        #region Fields
        /// <summary>
        /// The card's original parent, recorded at initialization. The card is returned to it after
        /// every move and before every StartAssigning.
        /// </summary>
        private Transform? animatedSpellParent;
        private Tweener? spellWidgetTweener;
        #endregion

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            // Recorded once, before anything reparents the card, so later calls can always find
            // its home.
            animatedSpellParent = spellWidget.transform.parent;
        }

        public void StartAssigning(SpellVO spell)
        {
            // Reparenting with the local position kept, then zeroing it, puts the card at its home
            // origin even if a previous move left an offset.
            spellWidget.transform.SetParent(animatedSpellParent, false);
            spellWidget.transform.localPosition = Vector3.zero;
            spellWidget.SetSpell(spell);
            categoryIcon.sprite = spell.SpellDefinition.Category.UiIcon;
            SetAssigning(true);
        }

        /// <summary>
        /// slotPosition is a world-space position because DOMove tweens the world position.
        /// </summary>
        public void AssignToSlot(Vector3 slotPosition, Action? completeCallback)
        {
            SetAssigAnimationRunning(true);
            // Killing any running tween first prevents two tweens from moving the card at once.
            KillSpellTweener();
            // Keeping the world position when the card moves under this widget means the tween
            // starts from where the card is currently shown.
            spellWidget.transform.SetParent(transform, true);
            spellWidgetTweener = spellWidget.transform.DOMove(slotPosition, moveDuration).SetEase(moveEase).OnComplete(() => OnMoveCompleted(completeCallback));
        }

        void OnMoveCompleted(Action? completeCallback)
        {
            // The callback runs while the card still sits at the slot, before it is sent home and
            // the flags are cleared.
            completeCallback.TryInvoke();
            spellWidget.transform.SetParent(animatedSpellParent, false);
            EndAssigning();
        }

        public void EndAssigning()
        {
            // Killing the tween without completing it means OnComplete will not fire, so a
            // cancelled move never calls the caller's callback.
            KillSpellTweener();
            SetAssigAnimationRunning(false);
            SetAssigning(false);
        }

        void KillSpellTweener()
        {
            if (spellWidgetTweener != null)
            {
                spellWidgetTweener.Kill();
                spellWidgetTweener = null;
            }
        }

        void SetAssigning(bool isAssigning)
        {
            animator.SetBool("IsAssigning", isAssigning);
        }

        void SetAssigAnimationRunning(bool isRunning)
        {
            animator.SetBool("AssignAnimationRunning", isRunning);
        }
    }
}
