/*
 * Animates a newly spawned grid entry flying from a start point to its target. It clears old
 * trails, spawns the trail defined for the entry's mana type, triggers Show and waits for the
 * MoveToTarget state. It then runs the curved move and triggers TargetReached. Once the animator
 * reaches Hidden, the instance stops its coroutines and returns itself to the spawn provider
 * reached through the global grid model.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Services;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using System;
using System.Collections;
using UnityEngine;
using UnityUtilities.Components;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class EntrySpawnVisualizer : MonoBehaviour
    {
        private static class AnimatorParameters
        {
            public static readonly int Show = Animator.StringToHash("Show");
            public static readonly int MoveToTarget = Animator.StringToHash("MoveToTarget");
            public static readonly int Hidden = Animator.StringToHash("Hidden");
        }


        [SerializeField]
        private RandomCurveTransformMover mover;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private float moveDuration = 0.25f;

        [SerializeField]
        private Transform trailContainer;


        public virtual IEnumerator Visualize(IGridEntry entry, Vector3 startPosition, Func<Vector3> targetPositionGetter)
        {
            // Trails left from an earlier use of this pooled instance are removed before a fresh
            // one is added below.
            trailContainer.DestroyChildren();

            transform.position = startPosition;
            transform.localScale = Vector3.one;

            GameObject.Instantiate(GameUtilities.Communication.Registries.impl.GlobalContext.GetService<ManaService>().GetMatchDefinition(entry.Attachment.ManaType).SpawnTrail, trailContainer);

            // The target is read only once, after the start setup, so the mover uses the position
            // as it stands at that moment.
            Vector3 targetPosition = targetPositionGetter.Invoke();
            // Mirrors the curve by direction: a target to the right of the start gives -1, and any
            // other target, including one with equal x, gives 1.
            mover.NormalScale = targetPosition.x > startPosition.x ? -1 : 1;
            animator.SetTrigger(AnimatorParameters.Show);

            yield return new WaitForAnimationStateEnter(animator, AnimatorParameters.MoveToTarget, 0);

            yield return mover.StartMove(transform, startPosition, targetPosition, moveDuration);

            // This runs separately, so a caller waiting on Visualize resumes after the move, not
            // after the effect ends.
            StartCoroutine(ShowSpawnEffect());
        }

        protected virtual IEnumerator ShowSpawnEffect()
        {
            animator.SetTrigger("TargetReached");

            yield return new WaitForAnimationStateEnter(animator, AnimatorParameters.Hidden, 0);

            Pool();
        }

        private void Pool()
        {
            StopAllCoroutines();

            GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GridProjector.Spawner.Pool(this);
        }
    }
}
