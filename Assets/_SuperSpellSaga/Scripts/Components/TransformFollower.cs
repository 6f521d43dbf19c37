/*
 * Moves this object onto a target's position in every LateUpdate. It snaps there when speed is 0
 * or less, and otherwise steps toward the target by at most speed × deltaTime per frame. Assigning
 * Target applies one update at once.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Components
{
    public class TransformFollower : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        public Transform Target
        {
            get { return target; }
            set
            {
                target = value;
                UpdatePosition();
            }
        }

        [Tooltip("Set to 0 or lower to instantly update positions.")]
        [SerializeField]
        private float speed;

        public void UpdatePosition()
        {
            // The comparison of this with null uses Unity's overloaded check, so calls on a
            // destroyed component do nothing, as do calls with no target.
            if (this != null && target != null)
            {
                if (speed <= 0)
                {
                    transform.position = target.position;
                    return;
                }
                transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
            }
        }

        private void LateUpdate()
        {
            UpdatePosition();
        }
    }
}
