/*
 * Moves the target along a curved path. Progress along the start-to-target line comes from
 * timeCurve, and a sideways offset comes from one of normalCurves, picked at random as each move
 * starts and scaled by the move distance and NormalScale. After each step the mover can be turned
 * to face the target or its direction of travel.
 */
using UnityEngine;

namespace UnityUtilities.Components
{
    public class RandomCurveTransformMover : ATransformMover
    {
        [SerializeField] private ERotationMode rotationMode = ERotationMode.NoUpdate;
        [SerializeField] private AnimationCurve timeCurve;
        [SerializeField] private AnimationCurve[] normalCurves;
        [SerializeField] private float normalScale = 1f;
        
        public float NormalScale
        {
            get { return normalScale; }
            set { normalScale = value; }
        }
        
        private Vector3 directionNormal;
        private Vector3 direction;

        private float distance;

        private AnimationCurve currentNormalCurve;

        // ------------------------------------------------------------------
        protected override void OnStartMove()
        {
            base.OnStartMove();

            direction = targetPosition - startPosition;

            // Rotates the direction 90 degrees around Z, so a move along (10,0,0) gets the normal
            // (0,1,0). A move purely along Z yields a zero normal and no sideways offset.
            directionNormal = new Vector3(-direction.y, direction.x, 0f);
            directionNormal.Normalize();

            distance = direction.magnitude;

            // normalCurves must hold at least one curve; with none, index 0 is out of range.
            currentNormalCurve = normalCurves[Random.Range(0, normalCurves.Length)];
        }

        protected override void UpdateMover(Transform mover, float time)
        {
            // Read before moving so the velocity rotation sees this frame's step.
            var previousPosition = GetTransformPosition();
            
            float timeValue = timeCurve.Evaluate(time);
            // The offset grows with the move length: for distance 10, a curve value of 0.2 and
            // NormalScale 1, the point lies 2 units off the line.
            float normal = currentNormalCurve.Evaluate(time) * distance;

            var newPosition = startPosition + direction * timeValue + directionNormal * normal * normalScale;
            SetTransformPosition(newPosition);
            
            // rotation
            UpdateRotation(mover, previousPosition, newPosition);
        }

        private void UpdateRotation(Transform mover, Vector3 previousPosition, Vector3 newPosition)
        {
            switch (rotationMode)
            {
                case ERotationMode.AlwaysTowardsTarget:
                    var direction = targetPosition - newPosition;

                    // The zero check skips LookRotation once the mover sits exactly on the target.
                    if (direction != Vector3.zero)
                    {
                        // Rotates the mover here, as TowardsVelocity does.
                        mover.rotation = Quaternion.LookRotation(direction, transform.up);
                    }
                    break;

                case ERotationMode.TowardsVelocity:
                    var velocity = newPosition - previousPosition;

                    if (velocity != Vector3.zero)
                    {
                        // Both modes use this component's own up vector as the up axis, not the
                        // mover's.
                        mover.rotation = Quaternion.LookRotation(velocity, transform.up);
                    }
                    break;

                case ERotationMode.NoUpdate:
                default:
                    break;
            }
        }

        // ------------------------------------------------------------------
        public enum ERotationMode
        {
            AlwaysTowardsTarget,
            TowardsVelocity,
            NoUpdate
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            // The blue line shows this component's up vector, the up axis used for rotation.
            Gizmos.DrawLine(transform.position, transform.position + transform.up * 10);

            if (IsMoving)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(startPosition, targetPosition);
                Gizmos.DrawWireSphere(startPosition, 0.25f);
                Gizmos.DrawWireSphere(targetPosition, 0.25f);
            }
        }
    }
}
