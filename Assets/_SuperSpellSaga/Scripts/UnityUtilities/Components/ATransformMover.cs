/*
 * Abstract base that animates one Transform from a start point to an end point over a set duration
 * inside a coroutine; subclasses decide the path through UpdateMover. StartMove stops any running
 * move, stores start, end and duration, snaps the transform to the start and runs PerformMove.
 * PerformMove calls OnStartMove once, then calls UpdateMover each frame with a normalized time
 * from 0 to 1, and finally calls OnFinishMove. Positions are read and written in world or local
 * space, as positionMode selects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

namespace UnityUtilities.Components
{
    public abstract class ATransformMover : MonoBehaviour
    {
        [SerializeField] private EPositionMode positionMode = EPositionMode.Global;
        [SerializeField, FormerlySerializedAs("movingTransform")] private Transform targetTransform;

        protected Vector3 startPosition { get; private set; }
        protected Vector3 targetPosition { get; private set; }

        protected float duration { get; private set; }

        public Transform TargetTransform
        {
            get { return targetTransform; }
            set
            {
                // Changing the target mid-move stops the running coroutine first, so the old move
                // never continues on the new transform.
                StopMove();
                targetTransform = value;
            }
        }

        public bool IsMoving { get; private set; }

        // ------------------------------------------------------------------
        public Coroutine StartMove(Transform targetTransform, Vector3 start, Vector3 end, float duration)
        {
            TargetTransform = targetTransform;
            return StartMove(start, end, duration);
        }

        public Coroutine StartMove(Vector3 start, Vector3 end, float duration)
        {
            StopMove();

            startPosition = start;
            targetPosition = end;
            this.duration = duration;

            // The transform is snapped to the start before the first coroutine frame.
            // StartCoroutine then runs PerformMove up to its first yield at once, so IsMoving is
            // already true when this returns.
            SetTransformPosition(startPosition);

            return StartCoroutine(PerformMove());
        }

        public Coroutine StartMoveWithSpeed(Vector3 start, Vector3 end, float speed)
        {
            // Duration is distance divided by speed, e.g. from (0,0,0) to (6,8,0) at speed 5 gives
            // 10 / 5 = 2 seconds.
            float duration = Vector3.Distance(start, end) / speed;
            return StartMove(start, end, duration);
        }

        // ------------------------------------------------------------------
        public void StopMove()
        {
            if (IsMoving)
            {
                StopAllCoroutines();
                IsMoving = false;
            }
        }

        public void FinishMoveImmediately()
        {
            StopMove();
            // Jumps straight to the target without calling UpdateMover or OnFinishMove, so no
            // subclass rotation or finish logic runs.
            SetTransformPosition(targetPosition);
        }

        protected abstract void UpdateMover(Transform mover, float time);

        protected virtual void OnStartMove()
        {
        }

        protected virtual void OnFinishMove()
        {
        }

        // ------------------------------------------------------------------
        public void SetTransformPosition(Vector3 position)
        {
            switch (positionMode)
            {
                case EPositionMode.Local:
                    targetTransform.localPosition = position;
                    break;

                case EPositionMode.Global:
                    targetTransform.position = position;
                    break;
            }
        }

        protected Vector3 GetTransformPosition()
        {
            switch (positionMode)
            {
                case EPositionMode.Local:
                    return targetTransform.localPosition;

                case EPositionMode.Global:
                    return targetTransform.position;

                default:
                    return Vector3.zero;
            }
        }

        private IEnumerator PerformMove()
        {
            IsMoving = true;

            OnStartMove();

            float currentDuration = 0f;

            while (currentDuration <= duration)
            {
                // Normalized progress, e.g. 0.3 seconds into a 1.2 second move gives 0.25; the
                // clamp keeps it within 0..1.
                float time = Mathf.Clamp(currentDuration / duration, 0f, 1f);

                UpdateMover(targetTransform, time);

                // Time advances after UpdateMover, so the first frame evaluates time 0, and the
                // loop ends once the accumulated time passes the duration.
                currentDuration += Time.deltaTime;
                yield return null;
            }

            // ensure finish
            UpdateMover(targetTransform, 1f);

            IsMoving = false;
            OnFinishMove();
        }

        // ------------------------------------------------------------------
        public enum EPositionMode
        {
            /// <summary>
            /// Local starts at 1, so a mode value of 0 matches no case: SetTransformPosition writes
            /// nothing and GetTransformPosition returns Vector3.zero.
            /// </summary>
            Local = 1,
            Global
        }
    }
}
