/*
 * Extension helpers for RectTransforms: one computes the world-space rect from the corners, the
 * other copies layout properties from one transform to another.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public static class RectTransformHelper
    {
        /// <summary>
        /// Shared buffer reused by every GetWorldRect call to avoid allocating, so calls must not
        /// overlap across threads.
        /// </summary>
        private static readonly Vector3[] worldCorners = new Vector3[4];

        public static Rect GetWorldRect (this RectTransform target)
        {
            target.GetWorldCorners(worldCorners);
            var min = worldCorners[0];
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so indices 0
            // and 2 are opposite corners.
            var max = worldCorners[2];
            var size = max - min;

            return new Rect(min, size);
        }

        public static void CopyProperties (RectTransform source, RectTransform target, bool copySize)
        {
            target.anchorMin = source.anchorMin;
            target.anchorMax = source.anchorMax;
            target.pivot = source.pivot;
            target.anchoredPosition = source.anchoredPosition;
            target.localScale = source.localScale;
            // World rotation is copied, not local rotation; size is copied only when copySize is
            // set.
            target.rotation = source.rotation;
            if (copySize == true)
            {
                target.sizeDelta = source.sizeDelta;
            }
        }
    }
}
