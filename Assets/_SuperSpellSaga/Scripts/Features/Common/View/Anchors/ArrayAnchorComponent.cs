/*
 * Anchor that returns the world position of a random child anchor on each call. It falls back to
 * its own position when the array is empty.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.View.Anchors {
    public class ArrayAnchorComponent : AnchorComponent {
        [SerializeField] private Transform[] childAnchors;

        public override Vector3 GetAnchorPosition() {
            // Integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
            return childAnchors.Length == 0 ? transform.position : childAnchors[Random.Range(0, childAnchors.Length)].position;
        }
    }
}
