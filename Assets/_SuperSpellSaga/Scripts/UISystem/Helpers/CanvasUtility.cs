/*
 * Helpers to find the outermost active canvas above a component, and to map a world position seen
 * by a camera into a RectTransform's local space through the canvas's size.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public static class CanvasUtility
    {
        public static Canvas GetRootCanvas (this Component component)
        {
            var canvases = component.GetComponentsInParent<Canvas>();
            var rootCanvas = default(Canvas);
            if (canvases.Length > 0)
            {
                // GetComponentsInParent lists the nearest canvas first, so walking backwards finds
                // the outermost active and enabled one; null is returned if none is active.
                for (var i = canvases.Length - 1; i >= 0; i--)
                {
                    if (canvases[i].isActiveAndEnabled == true)
                    {
                        rootCanvas = canvases[i];
                        break;
                    }
                }
            }

            return rootCanvas;
        }

        public static Vector2 WorldToLocalPointInRectTransform(Canvas canvas, Camera camera,
            RectTransform rectTransform, Vector2 worldPosition)
        {
            var viewportPoint = camera.WorldToViewportPoint(worldPosition);
            var canvasRectTransform = canvas.GetComponent<RectTransform>();
            // Viewport coordinates run 0..1 from bottom-left; scaling by the canvas size and
            // subtracting half of it gives a centre-relative position, e.g. viewport (0.5, 0.5)
            // maps to (0, 0).
            var viewportPosition = Vector2.Scale(viewportPoint, canvasRectTransform.sizeDelta);

            viewportPosition.x -= canvasRectTransform.sizeDelta.x / 2.0f;
            viewportPosition.y -= canvasRectTransform.sizeDelta.y / 2.0f;

            var worldCordinates = canvasRectTransform.TransformPoint(viewportPosition);
            // The canvas-local point goes to world space and then into the target's local space,
            // so the target can sit anywhere under the canvas.
            var targetPosition = rectTransform.InverseTransformPoint(worldCordinates);

            return targetPosition;
        }
    }
}
