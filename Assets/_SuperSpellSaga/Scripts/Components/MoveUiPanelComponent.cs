/*
 * Animates a UI element from a start point to a target over Duration seconds. DistanceCurve shapes
 * progress along the line, and MoveUpCurve adds a vertical offset scaled by MoveUpDistance. The
 * RectTransform overload waits one frame for layout and then moves from the anchor's position to
 * where this object then sits.
 */
using System.Collections;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components
{
    public class MoveUiPanelComponent : MonoBehaviour
    {
        public void Init(Vector2 startPosition, Vector2 targetPosition)
        {
            StartCoroutine(RunUpdate(startPosition, targetPosition));
        }

        public void Init(RectTransform startPosition, Vector2 targetPosition)
        {
            StartCoroutine(PrepareUpdate(startPosition, targetPosition));
        }

        /// <summary>
        /// The end point is this object's own position after the layout frame, and the start is the
        /// anchor's world position at that time.
        /// </summary>
        private IEnumerator PrepareUpdate(RectTransform startAnchor, Vector2 targetPosition)
        {
            yield return null; //Wait for the layout to fixup the position.
            yield return StartCoroutine(RunUpdate(startAnchor.position, transform.position));
        }

        [SerializeField]
        public AnimationCurve DistanceCurve;

        [SerializeField]
        public AnimationCurve MoveUpCurve;

        [SerializeField]
        public float MoveUpDistance;

        public float Duration;

        private IEnumerator RunUpdate(Vector3 startPosition, Vector3 targetPosition)
        {
            var animationTransform = GetComponent<RectTransform>();

            var startTime = Time.time;

            do
            {
                // Elapsed time as a 0 to 1 fraction of Duration: with Duration 0.5 and 0.25 s
                // elapsed, timer is 0.5 and both curves are read at 0.5.
                var timer = Mathf.Clamp01((Time.time - startTime) / Duration);

                var height = DistanceCurve.Evaluate(timer);

                animationTransform.position =
                    Vector3.Lerp(startPosition, targetPosition,
                                 height) + Vector3.up * MoveUpDistance * MoveUpCurve.Evaluate(timer);

                yield return null;
            } while (Time.time - startTime <= Duration);

            // After the loop the position is set to the exact target, so it ends there even if the
            // last frame's curves left it short or raised.
            animationTransform.transform.position = targetPosition;
        }
    }
}
