/*
 * Moves the target along a quadratic Bézier curve whose control point is computed once per move in
 * OnStartMove.
 */
using UnityEngine;
using UnityUtilities.Math;

namespace UnityUtilities.Components
{
    public class QuadraticBezierTransformMove : ATransformMover
    {
        [SerializeField] private Vector3 tangentOffsetFromCurveCenter;

        private Vector3 tangent;

        // ------------------------------------------------------------------
        protected override void UpdateMover(Transform mover, float time)
        {
            var position = VectorBezier.Quadratic(startPosition, tangent, targetPosition, time);
            SetTransformPosition(position);
        }

        protected override void OnStartMove()
        {
            tangent = GetTangent();
        }

        protected virtual Vector3 GetTangent()
        {
            // The control point is the midpoint plus the offset. For start (0,0,0), target (4,0,0)
            // and offset (0,2,0) it is (2,2,0), and the curve passes (2,1,0) at time 0.5.
            var direction = targetPosition - startPosition;
            return startPosition + (direction) * 0.5f + tangentOffsetFromCurveCenter;
        }
    }
}
