/*
 * Anchor that returns a random point inside an ellipsoid around its position, scaled per axis by
 * extents. When selected, it draws those extents as a gizmo.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Common.View.Anchors
{
  public class RadialAnchorComponent : AnchorComponent {
        [SerializeField] private Vector3 extents = Vector3.zero;

        public override Vector3 GetAnchorPosition() {
            // Each axis of the unit-sphere point is scaled separately. With extents (2,1,0), x
            // falls in [-2,2], y in [-1,1], and z is always 0.
            return transform.position + Vector3.Scale(extents, Random.insideUnitSphere);
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            // Together with the next line, this draws a single segment from -extents to +extents,
            // not the full ellipsoid.
            Gizmos.DrawLine(transform.position, transform.position + extents);
            
            Gizmos.DrawLine(transform.position, transform.position - extents);
        }
    }

}
