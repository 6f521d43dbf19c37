using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    /// <summary>
    /// Multiplies vertex colors by a horizontal two-color gradient from the left edge (start) to
    /// the right edge (end). The offsets are the fractions of the width that stay solid start and
    /// solid end color. Colors are blended per existing vertex; the mesh is not split at the
    /// offsets.
    /// </summary>
    public class UIGradient : BaseMeshEffect
    {
        [SerializeField] private Color startColor = Color.white;
        [SerializeField] private Color endColor = Color.black;
        [SerializeField, Range(0f, 1f)] private float startOffset = 0f;
        [SerializeField, Range(0f, 1f)] private float endOffset = 0f;

        public Color StartColor => startColor;

        public Color EndColor => endColor;

        public float StartOffset => startOffset;

        public float EndOffset => endOffset;

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive() || vertexHelper.currentVertCount == 0)
            {
                return;
            }

            var rect = vertexHelper.GetMeshBounds();
            var vertex = new UIVertex();

            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                vertex.color = (Color)vertex.color * Color.Lerp(startColor, endColor, GetPercentage(vertex.position.x, rect));
                vertexHelper.SetUIVertex(vertex, i);
            }
        }

        /// <summary>
        /// 0 up to the start band's end, 1 from the end band's start, linear in between. When the
        /// bands meet or overlap there is no blend: left of the start band's end is 0, the rest 1.
        /// </summary>
        private float GetPercentage(float x, Rect rect)
        {
            var min = rect.xMin + startOffset * rect.width;
            var max = rect.xMax - endOffset * rect.width;

            if (max <= min)
            {
                return x < min ? 0f : 1f;
            }

            return Mathf.Clamp01((x - min) / (max - min));
        }
    }
}
