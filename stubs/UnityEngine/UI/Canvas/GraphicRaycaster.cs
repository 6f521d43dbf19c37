// Stand-in for the Unity engine: GraphicRaycaster (hits the raycast-target graphics of its canvas whose rect holds the pointer).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        [SerializeField] private bool m_IgnoreReversedGraphics = true;
        /// <summary>
        /// Stored but never read here; Unity also casts 2D or 3D physics rays so that hits behind
        /// blocking objects are dropped.
        /// </summary>
        [SerializeField] private BlockingObjects m_BlockingObjects = BlockingObjects.None;

        private Canvas m_Canvas;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }

        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }

        private Canvas canvas
        {
            get
            {
                if (m_Canvas == null) m_Canvas = GetComponent<Canvas>();
                return m_Canvas;
            }
        }

        public override int sortOrderPriority
        {
            get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority; }
        }

        public override int renderOrderPriority
        {
            get { return canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.sortingOrder : base.renderOrderPriority; }
        }

        public override Camera eventCamera
        {
            get
            {
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null) return null;
                return canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (canvas == null) return;
            Camera camera = eventCamera;
            // Unity takes the graphics registered with the canvas and orders hits by the render
            // depth the canvas gives them; here depth is the position in this child list.
            Graphic[] graphics = canvas.GetComponentsInChildren<Graphic>(false);
            var hits = new List<KeyValuePair<Graphic, int>>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic graphic = graphics[i];
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled || graphic.canvas != canvas) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, eventData.position, camera)) continue;
                if (m_IgnoreReversedGraphics)
                {
                    Vector3 forward = camera == null ? Vector3.forward : camera.transform.rotation * Vector3.forward;
                    if (Vector3.Dot(forward, graphic.transform.rotation * Vector3.forward) <= 0f) continue;
                }
                if (!graphic.Raycast(eventData.position, camera)) continue;
                hits.Add(new KeyValuePair<Graphic, int>(graphic, i));
            }
            // The graphic drawn last (highest depth) is hit first.
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));
            foreach (KeyValuePair<Graphic, int> hit in hits)
            {
                Transform t = hit.Key.transform;
                // Unity measures distance along the pointer ray to the graphic's plane; here it is
                // the pivot's offset along the camera's forward axis.
                float distance = camera == null ? 0f : Vector3.Dot(camera.transform.rotation * Vector3.forward, t.position - camera.transform.position);
                if (camera != null && distance < 0f) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit.Key.gameObject,
                    module = this,
                    distance = distance,
                    screenPosition = eventData.position,
                    index = resultAppendList.Count,
                    depth = hit.Value,
                    sortingLayer = canvas.sortingLayerID,
                    sortingOrder = canvas.sortingOrder
                });
            }
        }
    }
}
