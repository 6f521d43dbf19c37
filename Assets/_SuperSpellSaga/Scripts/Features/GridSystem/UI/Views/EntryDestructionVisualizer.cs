/*
 * Plays a pooled mana-destruction effect. Visualize places the object at the start point, clears
 * its trails and triggers Show. It then waits for the animator to enter MoveToTarget and moves the
 * object to the target over moveDuration. PerformDestruction then sets IsMiniGrid, triggers
 * TargetReached and waits for the Hidden state, after which Pool hands the instance back to the
 * destruction provider found through the global grid model. Each stage waits on an animator state,
 * so the controller must reach those states before the object is returned.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.UI.Views
{
    public class EntryDestructionVisualizer : MonoBehaviour
    {
        /// <summary>
        /// The key the provider uses to choose the pool this instance returns to.
        /// </summary>
        public ManaDefinition ManaType => manaType;


        private static class States
        {
            public static readonly int Preview = Animator.StringToHash("Preview");
            public static readonly int Show = Animator.StringToHash("Show");
            public static readonly int MoveToTarget = Animator.StringToHash("MoveToTarget");
            public static readonly int Hidden = Animator.StringToHash("Hidden");
        }


        [SerializeField]
        private ManaDefinition manaType;

        [SerializeField]
        private UnityUtilities.Components.ATransformMover mover;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private float moveDuration = 0.25f;


        public Coroutine Visualize(Vector3 startPosition, Vector3 targetPosition, bool isMiniGrid)
        {
            // Stopping earlier runs first lets a reused instance restart mid-animation without two
            // sequences moving it at once.
            StopAllCoroutines();
            return StartCoroutine(PerformMove(startPosition, targetPosition, isMiniGrid));
        }

        public IEnumerator PerformMove(Vector3 startPosition, Vector3 targetPosition, bool isMiniGrid)
        {
            transform.position = startPosition;

            System.Collections.Generic.List<TrailRenderer> trailRenderers = Assets.GameToolBox.GameUtilities.Pooling.impl.ListPool<TrailRenderer>.Get();
            // Inactive children are included. The trails are cleared after the jump to the start
            // point, so no streak is drawn from the previous location.
            GetComponentsInChildren(true, trailRenderers);
            foreach (TrailRenderer trailRenderer in trailRenderers)
            {
                trailRenderer.Clear();
            }
            Assets.GameToolBox.GameUtilities.Pooling.impl.ListPool<TrailRenderer>.Pool(trailRenderers);

            animator.SetTrigger(States.Show);

            yield return new WaitForAnimationStateEnter(animator, States.MoveToTarget, 0);

            yield return mover.StartMove(transform, startPosition, targetPosition, moveDuration);

            // This runs as its own coroutine, so the coroutine returned by Visualize ends when the
            // move finishes, not when the effect is hidden.
            StartCoroutine(PerformDestruction(isMiniGrid));
        }

        public IEnumerator PerformDestruction(bool isMiniGrid)
        {
            animator.SetBool("IsMiniGrid", isMiniGrid);
            animator.SetTrigger("TargetReached");

            yield return new WaitForAnimationStateEnter(animator, States.Hidden, 0);

            Pool();
        }

        public void Pool()
        {
            StopAllCoroutines();

            GameUtilities.Communication.Registries.impl.GlobalContext.GetModel<IGridModel>().GridProjector.Destroyer.Pool(this);
        }
    }
}
