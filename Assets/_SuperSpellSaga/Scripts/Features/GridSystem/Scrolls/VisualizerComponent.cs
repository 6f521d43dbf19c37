/*
 * A MonoBehaviour visualizer that parents itself under an anchor and destroys its own GameObject
 * on Detach.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls
{
    using UnityEngine;

    public class VisualizerComponent : MonoBehaviour, IVisualizer
    {
        public void AttachTo(Transform anchor)
	    {
            // Passing false keeps the local position, rotation and scale, so the prefab's local
            // offsets apply relative to the anchor.
            transform.SetParent(anchor, false);
	    }

        public void Detach()
        {
            Destroy(gameObject);
        }
    }
}
