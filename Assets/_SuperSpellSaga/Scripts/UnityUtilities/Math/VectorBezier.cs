/*
 * Evaluates linear, quadratic and cubic Bézier curves in Bernstein form. t 0 returns the first
 * point and t 1 the last. t is not clamped, so values outside 0..1 extrapolate.
 */
using UnityEngine;

namespace UnityUtilities.Math
{
    public static class VectorBezier
    {
        public static Vector3 Linear(Vector3 p0, Vector3 p1, float t)
        {
            return (1 - t) * p0 + t * p1;
        }

        public static Vector3 Quadratic(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            var it = 1 - t;
            return it * it * p0 + 2 * t * it * p1 + t * t * p2;
        }

        public static Vector3 Cubic(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            var it = 1 - t;
            return it * it * it * p0 + 3 * t * it * it * p1 + 3 * t * t * it * p2 + t * t * t * p3;
        }
    }
}
