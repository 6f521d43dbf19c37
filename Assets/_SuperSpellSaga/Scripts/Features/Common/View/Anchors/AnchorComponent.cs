/*
 * Base anchor that reports its own world position; subclasses override GetAnchorPosition to vary
 * it.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.View.Anchors {
    public class AnchorComponent : MonoBehaviour {
        public virtual Vector3 GetAnchorPosition() {
            return transform.position;
        }
    }
}
