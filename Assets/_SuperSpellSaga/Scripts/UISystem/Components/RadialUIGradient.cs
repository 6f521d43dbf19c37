/*
 * Replaces a graphic's mesh with an elliptical fan centered on its rect. innerColor fills the
 * middle out to the innerOffset ring and blends to outerColor at the outerOffset ring. The color
 * stays outerColor out to an ellipse touching the rect's edge midpoints, and with fullRect the
 * leftover corners blend toward cornerColor. ModifyMesh reads the bounds, UV rect and tint of the
 * existing mesh, then BuildMesh clears it and adds every vertex and triangle. Each UV is derived
 * from the vertex's position so a texture stays aligned. Inner and outer colors are multiplied by
 * the tint, while cornerColor is used as is.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    public class RadialUIGradient : BaseMeshEffect
    {
        [SerializeField] [FormerlySerializedAs("startColor")] private Color innerColor = Color.white;
        [SerializeField] [FormerlySerializedAs("endColor")] private Color outerColor = Color.black;
        [SerializeField] private Color cornerColor = Color.black;
        [SerializeField, Range(0f, 1f)] [FormerlySerializedAs("startOffset")] private float innerOffset = 0f;
        [SerializeField, Range(0f, 1f)] [FormerlySerializedAs("endOffset")] private float outerOffset = 0f;
        [SerializeField] private bool fullRect = false;

        //this determines the number of sets of triangles that will be applied per quadrant
        [SerializeField, Range(1, 10)] private int segments = 4;

        public override void ModifyMesh(VertexHelper vertexHelper)
        {
            if (!IsActive() || vertexHelper.currentVertCount == 0)
            {
                return;
            }

            var rect = vertexHelper.GetMeshBounds();
            var uvRect = vertexHelper.GetUVRect();

            var vertex = new UIVertex();
            // The tint is taken from the first vertex only.
            vertexHelper.PopulateUIVertex(ref vertex, 0);

            var originalColor = vertex.color;

            BuildMesh(vertexHelper, rect, uvRect, originalColor);
        }

        private void BuildMesh(VertexHelper vertexHelper, Rect rect, Rect uvRect, Color originalColor)
        {
            vertexHelper.Clear();

            var startColorAlpha = innerColor * originalColor;
            var endColorAlpha = outerColor * originalColor;

            var halfWidth = rect.width / 2;
            var halfHeight = rect.height / 2;

            // Offsets are fractions of the half-size: with width 200, innerOffset 0.2 gives a
            // 20-point inner radius, and outerOffset 0.25 gives 100 - 25 = 75.
            var innerOffsetInPoints = new Vector2(halfWidth * innerOffset, halfHeight * innerOffset);
            var outerOffsetInPoints = new Vector2(halfWidth - (halfWidth * outerOffset), halfHeight - (halfHeight * outerOffset));

            // Four quadrants of segments each: with segments 4 there are 16 pieces of 22.5°, and 8
            // + 3 × 16 = 56 vertices in all.
            var pieceCount = segments * 4;
            var angle = 360f / pieceCount;
            // Starts one step past 0 because the angle-0 ring is added before the loop.
            var lastAngle = angle;

            var center = rect.center;

            //starting vertices - this are the corners that the circle will start from
            var topRight = new Vector2(rect.xMax, rect.yMax);
            var topLeft = new Vector2(rect.xMin, rect.yMax);
            var bottomLeft = new Vector2(rect.xMin, rect.yMin);
            var bottomRight = new Vector2(rect.xMax, rect.yMin);

            // Index layout: 0–3 are the corners in quadrant order, 4 is the center, and 5–7 are
            // the inner, outer and edge points at angle 0; every segment then appends three more.
            AddVertex(vertexHelper, topRight, rect, uvRect, cornerColor);
            AddVertex(vertexHelper, topLeft, rect, uvRect, cornerColor);
            AddVertex(vertexHelper, bottomLeft, rect, uvRect, cornerColor);
            AddVertex(vertexHelper, bottomRight, rect, uvRect, cornerColor);

            AddVertex(vertexHelper, center, rect, uvRect, startColorAlpha);
            AddVertex(vertexHelper, GetPoint(center, 0, innerOffsetInPoints.x, innerOffsetInPoints.y), rect, uvRect, startColorAlpha);
            AddVertex(vertexHelper, GetPoint(center, 0, outerOffsetInPoints.x, outerOffsetInPoints.y), rect, uvRect, endColorAlpha);
            AddVertex(vertexHelper, GetPoint(center, 0, halfWidth, halfHeight), rect, uvRect, endColorAlpha);

            var lastCornerIndex = 0;

            //this starts after the corners and the center have been added (use an offset to compensate for this)
            var lastPartOffset = 5;

            // Each outer pass is one quadrant, going counter-clockwise from angle 0, which matches
            // corner indices 0–3.
            for (var i = 0; i < 4; i++)
            {
                for (var j = 0; j < segments; j++)
                {
                    AddVertex(vertexHelper, GetPoint(center, lastAngle, innerOffsetInPoints.x, innerOffsetInPoints.y), rect, uvRect, startColorAlpha);
                    AddVertex(vertexHelper, GetPoint(center, lastAngle, outerOffsetInPoints.x, outerOffsetInPoints.y), rect, uvRect, endColorAlpha);
                    AddVertex(vertexHelper, GetPoint(center, lastAngle, halfWidth, halfHeight), rect, uvRect, endColorAlpha);

                    // lastPartOffset is the inner point at the previous angle and +3 is the inner
                    // point at the new angle; this triangle fans them to the center at index 4.
                    vertexHelper.AddTriangle(lastPartOffset + 3, lastPartOffset, 4);
                    // These two triangles form the band between the inner and outer rings, where
                    // the two colors blend.
                    vertexHelper.AddTriangle(lastPartOffset, lastPartOffset + 1, lastPartOffset + 4);
                    vertexHelper.AddTriangle(lastPartOffset, lastPartOffset + 4, lastPartOffset + 3);

                    // This is the band from the outer ring to the edge ellipse, which is solid
                    // outerColor.
                    vertexHelper.AddTriangle(lastPartOffset + 1, lastPartOffset + 2, lastPartOffset + 5);
                    vertexHelper.AddTriangle(lastPartOffset + 1, lastPartOffset + 5, lastPartOffset + 4);

                    if (fullRect)
                    {
                        // Joins the edge arc to this quadrant's corner, filling the space between
                        // the ellipse and the rect.
                        vertexHelper.AddTriangle(lastPartOffset + 2, lastCornerIndex, lastPartOffset + 5);
                    }

                    // Each segment added three vertices, so the next segment's previous-angle
                    // points start three further on; the last segment ends at 360°, repeating the
                    // angle-0 positions.
                    lastPartOffset += 3;
                    lastAngle += angle;
                }

                lastCornerIndex++;
            }
        }

        private void AddVertex(VertexHelper vh, Vector2 position, Rect rect, Rect uvRect, Color color)
        {
            var vertex = new UIVertex
            {
                position = position,
                normal = Vector3.down,
                uv0 = GetUV(position, rect, uvRect),
                color = color
            };

            vh.AddVert(vertex);
        }

        /// <summary>
        /// Maps a position's 0–1 place within the mesh bounds onto uvRect, so the rect center lands
        /// on the UV rect's center.
        /// </summary>
        private Vector2 GetUV(Vector2 position, Rect rect, Rect uvRect)
        {
            var percentage = new Vector2(
                (position.x - rect.xMin) / rect.width,
                (position.y - rect.yMin) / rect.height);

            var uv = uvRect.min;
            uv.x += uvRect.width * percentage.x;
            uv.y += uvRect.height * percentage.y;

            return uv;
        }

        //the generation of a circle should ensure that all area is mapped from the center out outwards (so that there are no hidden sections)
        private Vector2 GetPoint(Vector2 center, float angle, float radiusX, float radiusY)
        {
            // The angle is in degrees: 0 is the right edge midpoint, and angles grow
            // counter-clockwise with y up; separate radii give an ellipse.
            var x = center.x + radiusX * Mathf.Cos(Mathf.Deg2Rad * angle);
            var y = center.y + radiusY * Mathf.Sin(Mathf.Deg2Rad * angle);

            return new Vector2(x, y);
        }
    }
}
