/*
 * Moves the target in a straight line, placing it each frame at the linear interpolation between
 * start and target.
 */
using UnityEngine;
using UnityUtilities.Math;

namespace UnityUtilities.Components
{
    public class LinearTransformMove : ATransformMover
    {
        protected override void UpdateMover(Transform mover, float time)
        {
            var position = VectorBezier.Linear(startPosition, targetPosition, time);
            SetTransformPosition(position);
        }
    }
}
