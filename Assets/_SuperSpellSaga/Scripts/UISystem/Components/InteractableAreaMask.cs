/*
 * Acts as a raycast filter that rejects hits landing inside any listed RectTransform, so clicks
 * pass through those areas while the rest of the graphic still blocks them. The list can be edited
 * at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class InteractableAreaMask : MonoBehaviour, ICanvasRaycastFilter
    {
        [Tooltip("The list of RectTransforms that define the clickable area"), SerializeField]
        private List<RectTransform> interactableAreas;

        public void ClearArea()
        {
            interactableAreas.Clear();
        }

        public void AddArea(RectTransform rectTransform)
        {
            interactableAreas.Add(rectTransform);
        }

        public void RemoveArea(RectTransform rectTransform)
        {
            interactableAreas.Remove(rectTransform);
        }

        public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            foreach (var rect in interactableAreas)
            {
                // Converts the screen point into the area's local space, where rect.rect is
                // defined.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    rect,
                    screenPoint,
                    eventCamera,
                    out var worldPos);

                if (rect.rect.Contains(worldPos))
                {
                    // Returning false makes the event system ignore this graphic at this point.
                    return false;
                }
            }

            // With an empty list, every point counts as a valid hit.
            return true;
        }
    }
}
