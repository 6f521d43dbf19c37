/*
 * Tints a graphic with a linear gradient from startColor to endColor, horizontal or vertical,
 * multiplied onto each vertex's own color. startOffset and endOffset hold flat bands of solid
 * start and end color at the two ends. When either offset is nonzero, the mesh is first replaced
 * by a 3×3 grid of quads so that vertices sit on the band edges, because color is only set per
 * vertex. Offsets of 1 or more skip the grid and paint one solid color.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class RectangularUIGradient : BaseMeshEffect
    {
        /// <summary>
        /// Horizontal ramps along x from the rect's xMin, and Vertical ramps along y from its yMin.
        /// </summary>
        public enum GradientModes
        {
            Horizontal,
            Vertical
        }

        [SerializeField] private GradientModes gradientMode;
        [SerializeField] private Color startColor = Color.white;
        [SerializeField] private Color endColor = Color.black;
        [SerializeField, Range(0f, 1f)] private float startOffset = 0f;
        [SerializeField, Range(0f, 1f)] private float endOffset = 0f;

        /// <summary>
        /// These setters only store the value; the mesh keeps its old colors until something marks
        /// the graphic's vertices dirty, as SetColors does.
        /// </summary>
        public GradientModes GradientMode
        {
            get => gradientMode;
            set => gradientMode = value;
        }

        public Color StartColor
        {
            get => startColor;
            set => startColor = value;
        }

        public float StartOffset
        {
            get => startOffset;
            set => startOffset = value;
        }

        public Color EndColor
        {
            get => endColor;
            set => endColor = value;
        }

        public float EndOffset
        {
            get => endOffset;
            set => endOffset = value;
        }

        public void SetColors(Color startColor, Color endColor)
        {
            this.startColor = startColor;
            this.endColor = endColor;
            
            // Forces a mesh rebuild so the new colors show.
            var graphic = GetComponent<Graphic>();

            if (graphic)
            {
                graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive() || vertexHelper.currentVertCount == 0)
            {
                return;
            }

            var vertex = new UIVertex();
            // The tint comes from the first vertex and becomes the base color of any tessellated
            // quads.
            vertexHelper.PopulateUIVertex(ref vertex, 0);

            var originalColor = vertex.color;

            vertexList.Clear();
            // The stream is used only to measure the bounds of the current vertices.
            vertexHelper.GetUIVertexStream(vertexList);

            var rect = BuildRect(vertexList);
            var uvRect = vertexHelper.GetUVRect();

            // This must run before the coloring loop so the grid's new vertices get gradient
            // colors too.
            TesselateMesh(vertexHelper, rect, uvRect, originalColor);

            for (var i = 0; i < vertexHelper.currentVertCount; i++)
            {
                vertexHelper.PopulateUIVertex(ref vertex, i);
                // Multiplying keeps the graphic's own tint and alpha under the gradient.
                vertex.color = (Color)vertex.color * (Color)BlendColor(vertex.position, rect);
                vertexHelper.SetUIVertex(vertex, i);
            }
        }

        private void TesselateMesh(VertexHelper vertexHelper, Rect rect, Rect uvRect, Color vertexColor)
        {
            // Without offsets the gradient spans the whole rect, and only the existing vertices
            // are recolored.
            if (startOffset == 0 && endOffset == 0)
            {
                return;
            }

            // Offsets of 1 or more make BlendColor return one solid color, so no grid is needed.
            if (startOffset >= 1 || endOffset >= 1)
            {
                return;
            }

            // Example: width 100 with startOffset 0.2 and endOffset 0.3 gives columns of 20, 50
            // and 30; rows are split the same way from the height, whichever mode is set.
            var startWidth = rect.width * startOffset;
            var endWidth = rect.width * endOffset;
            var startHeight = rect.height * startOffset;
            var endHeight = rect.height * endOffset;

            var middleWidth = rect.width - startWidth - endWidth;
            var middleHeight = rect.height - startHeight - endHeight;

            // Drops the original vertices and triangles; the nine quads below cover the same rect,
            // with UVs recomputed from position.
            vertexHelper.Clear();

            //top left corner
            AddQuad(vertexHelper, new Rect(rect.xMin, rect.yMin, startWidth, startHeight), rect, uvRect, vertexColor);

            //top right corner
            AddQuad(vertexHelper, new Rect(rect.xMax - endWidth, rect.yMin, endWidth, startHeight), rect, uvRect, vertexColor);

            //bottom left corner
            AddQuad(vertexHelper, new Rect(rect.xMin, rect.yMax - endHeight, startWidth, endHeight), rect, uvRect, vertexColor);

            //bottom right corner
            AddQuad(vertexHelper, new Rect(rect.xMax - endWidth, rect.yMax - endHeight, endWidth, endHeight), rect, uvRect, vertexColor);

            //top horizontal middle
            AddQuad(vertexHelper, new Rect(rect.xMin + startWidth, rect.yMin, middleWidth, startHeight), rect, uvRect, vertexColor);

            //bottom horizontal middle
            AddQuad(vertexHelper, new Rect(rect.xMin + startWidth, (rect.yMax - endHeight), middleWidth, endHeight), rect, uvRect, vertexColor);

            //left vertical middle
            AddQuad(vertexHelper, new Rect(rect.xMin, (rect.yMin + startHeight), startWidth, middleHeight), rect, uvRect, vertexColor);

            //right vertical middle
            AddQuad(vertexHelper, new Rect(rect.xMax - endWidth, (rect.yMin + startHeight), endWidth, middleHeight), rect, uvRect, vertexColor);

            //center
            AddQuad(vertexHelper, new Rect(rect.xMin + startWidth, (rect.yMin + startHeight), middleWidth, middleHeight), rect, uvRect, vertexColor);
        }

        private void AddQuad(VertexHelper vertexHelper, Rect rect, Rect rectTranformRect, Rect uvRect, Color color)
        {
            // Quads are appended, so their indices start after the vertices already added.
            var index = vertexHelper.currentVertCount;

            var vertex = new UIVertex { color = color };

            vertex.position = rect.min;
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect, uvRect);
            vertexHelper.AddVert(vertex);

            vertex.position = new Vector2(rect.xMin, rect.yMax);
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect, uvRect);
            vertexHelper.AddVert(vertex);

            vertex.position = rect.max;
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect, uvRect);
            vertexHelper.AddVert(vertex);

            vertex.position = new Vector2(rect.xMax, rect.yMin);
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect, uvRect);
            vertexHelper.AddVert(vertex);

            // The four vertices go around the quad, so two triangles sharing the diagonal from the
            // first to the third vertex cover it.
            vertexHelper.AddTriangle(index, index + 1, index + 2);
            vertexHelper.AddTriangle(index, index + 2, index + 3);
        }

        /// <summary>
        /// Maps a position's 0–1 place in the full rect onto uvRect, so each quad samples its
        /// matching part of the texture.
        /// </summary>
        private Vector2 GetVertexUV(Vector2 position, Rect rect, Rect uvRect)
        {
            var percentage = new Vector2(
                (position.x - rect.xMin) / rect.width,
                (position.y - rect.yMin) / rect.height);

            var uv = uvRect.min;
            uv.x += uvRect.width * percentage.x;
            uv.y += uvRect.height * percentage.y;

            return uv;
        }

        private Color32 BlendColor(Vector3 vertexPosition, Rect rect)
        {
            // startOffset is checked first, so when both offsets are 1 or more the graphic is
            // solid startColor.
            if (startOffset >= 1)
            {
                return startColor;
            }

            if (endOffset >= 1)
            {
                return endColor;
            }

            var distance = GetGradientPercentage(vertexPosition, rect);
            return Color.Lerp(startColor, endColor, distance);
        }

        private float GetGradientPercentage(Vector3 vertexPosition, Rect rect)
        {
            switch (gradientMode)
            {
                case GradientModes.Horizontal:
                    return GetHorizontalPercentage(vertexPosition, rect);
                case GradientModes.Vertical:
                    return GetVerticalPercentage(vertexPosition, rect);
                default:
                    // Any value outside the enum gives 0, which means startColor.
                    return 0f;
            }
        }

        private float GetHorizontalPercentage(Vector3 vertexPosition, Rect rect)
        {
            var width = rect.width;
            // Example: width 100, xMin 0, startOffset 0.2 and endOffset 0.3 give a 50-wide ramp
            // starting at 20. x 45 yields 0.5, while x 10 and x 80 clamp to 0 and 1, which
            // produces the flat bands.
            var gradientWidth = width - (startOffset * width) - (endOffset * width);

            var min = rect.xMin + startOffset * width;

            return Mathf.Clamp01((vertexPosition.x - min) / gradientWidth);
        }

        private float GetVerticalPercentage(Vector3 vertexPosition, Rect rect)
        {
            var height = rect.height;
            // Same as the horizontal case, but along y from the rect's yMin.
            var gradientHeight = height - (startOffset * height) - (endOffset * height);

            var min = rect.yMin + startOffset * height;

            return Mathf.Clamp01((vertexPosition.y - min) / gradientHeight);
        }

        private Rect BuildRect(List<UIVertex> vertices)
        {
            // Grows a rect from the origin to cover every vertex position, so the result always
            // contains (0,0).
            var rect = new Rect();

            foreach (var vertex in vertices)
            {
                rect.xMin = Mathf.Min(rect.xMin, vertex.position.x);
                rect.xMax = Mathf.Max(rect.xMax, vertex.position.x);
                rect.yMin = Mathf.Min(rect.yMin, vertex.position.y);
                rect.yMax = Mathf.Max(rect.yMax, vertex.position.y);
            }

            return rect;
        }

        /// <summary>
        /// Kept as a field and cleared on each call, so every rebuild reuses the same list.
        /// </summary>
        private readonly List<UIVertex> vertexList = new List<UIVertex>();
    }
}
