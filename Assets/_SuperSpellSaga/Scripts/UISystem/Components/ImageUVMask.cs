/*
 * Crops a graphic's texture by remapping every vertex UV into the window left–right by bottom–top
 * of the graphic's UV rect. Only that fraction of the texture shows, stretched over the unchanged
 * mesh. SetNativeSize, run from the context menu, gives the Image its native size and then shrinks
 * it by the same fractions, so the cropped part keeps its native pixel scale.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class ImageUVMask : BaseMeshEffect
    {
        [SerializeField, Range(0f, 1f)] private float left;
        [SerializeField, Range(0f, 1f)] private float right;
        [SerializeField, Range(0f, 1f)] private float bottom;
        [SerializeField, Range(0f, 1f)] private float top;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh.currentVertCount == 0)
            {
                return;
            }

            var uvRect = vh.GetUVRect();
            var horizontalDistance = right - left;
            var verticalDistance = top - bottom;

            var vertex = new UIVertex();

            for (var i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);

                // The vertex's place within the UV rect, as a value from 0 to 1 on each axis.
                var percentage = new Vector2
                {
                    x = (vertex.uv0.x - uvRect.xMin) / uvRect.width,
                    y = (vertex.uv0.y - uvRect.yMin) / uvRect.height
                };

                // Maps that 0–1 place into the chosen window: with left 0.25 and right 0.75, 0
                // becomes 0.25 and 1 becomes 0.75.
                var uvPosition = new Vector2
                {
                    x = left + (percentage.x * horizontalDistance),
                    y = bottom + (percentage.y * verticalDistance)
                };

                // Converts the window fraction back into absolute UVs inside the original UV rect.
                var uv = uvRect.min;
                uv.x += uvRect.width * uvPosition.x;
                uv.y += uvRect.height * uvPosition.y;

                vertex.uv0 = uv;
                vh.SetUIVertex(vertex, i);
            }
        }

        [ContextMenu("Set Native Size")]
        void SetNativeSize()
        {
            var image = GetComponent<Image>();

            if (image)
            {
                image.SetNativeSize();
                var rectTransform = (RectTransform)transform;

                // Example: a native size of 200×100 with left 0.25, right 0.75, bottom 0 and top 1
                // gives 100×100.
                var sizeDelta = new Vector2
                {
                    x = rectTransform.sizeDelta.x * (right - left),
                    y = rectTransform.sizeDelta.y * (top - bottom)
                };

                rectTransform.sizeDelta = sizeDelta;
            }
        }
    }
}
