/*
 * Sets the sorting layer and order of the TrailRenderer on the same object once, in Start; by
 * default the layer is named VFX and the order is 0.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Tools
{
    [RequireComponent(typeof(TrailRenderer))]
    public class TrailLayer : MonoBehaviour
    {
        [SerializeField] private string layerName = "VFX";
        [SerializeField] private int layerOrder;

        private void Start()
        {
            var trailRenderer = GetComponent<TrailRenderer>();

            trailRenderer.sortingLayerName = layerName;
            trailRenderer.sortingOrder = layerOrder;
        }
    }
}
