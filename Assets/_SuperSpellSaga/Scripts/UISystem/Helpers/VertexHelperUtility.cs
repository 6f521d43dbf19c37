/*
 * Mesh helpers for UI graphics built with VertexHelper. GetMeshBounds and GetUVRect scan every
 * vertex for the position and UV extents. AddQuad appends four vertices and two triangles for a
 * rect, with UVs mapped relative to a reference rect by GetVertexUV.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public static class VertexHelperUtility
    {
        public static Rect GetMeshBounds (this VertexHelper vh)
        {
            var rect = new Rect();
            var vertex = new UIVertex();
            // Each vertex widens the rect on both axes through the min and max setters.
            for (var i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);
                rect.xMin = Mathf.Min(rect.xMin, vertex.position.x);
                rect.xMax = Mathf.Max(rect.xMax, vertex.position.x);
                rect.yMin = Mathf.Min(rect.yMin, vertex.position.y);
                rect.yMax = Mathf.Max(rect.yMax, vertex.position.y);
            }
            return rect;
        }

        public static void AddQuad (VertexHelper vertexHelper, Rect rect, Rect rectTranformRect, Color color)
        {
            // New vertices are indexed from the current count, so the triangles below point at
            // this quad even when the helper already holds geometry.
            var index = vertexHelper.currentVertCount;
            var vertex = new UIVertex();

            vertex.color = color;

            // Vertices go bottom-left, top-left, top-right, bottom-right; the triangles (0,1,2)
            // and (0,2,3) split the quad along the diagonal from bottom-left to top-right.
            vertex.position = rect.min;
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect);
            vertexHelper.AddVert(vertex);

            vertex.position = new Vector2(rect.xMin, rect.yMax);
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect);
            vertexHelper.AddVert(vertex);

            vertex.position = rect.max;
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect);
            vertexHelper.AddVert(vertex);

            vertex.position = new Vector2(rect.xMax, rect.yMin);
            vertex.uv0 = GetVertexUV(vertex.position, rectTranformRect);
            vertexHelper.AddVert(vertex);

            vertexHelper.AddTriangle(index, index + 1, index + 2);
            vertexHelper.AddTriangle(index, index + 2, index + 3);
        }

        public static Vector2 GetVertexUV (Vector2 position, Rect rect)
        {
            // UV is the position's fraction across the rect, e.g. x 30 in a rect starting at 10
            // with width 40 gives 0.5; zero width or height yields infinity or NaN.
            return new Vector2((position.x - rect.xMin) / rect.width, (position.y - rect.yMin) / rect.height);
        }

        public static Rect GetUVRect(this VertexHelper vh)
        {
            var rect = new Rect();
            // Seeding from the first vertex keeps the result tight to the actual UVs; with no
            // vertices an empty rect at the origin is returned.
            if (vh.currentVertCount > 0)
            {
                var vertex = new UIVertex();
                vh.PopulateUIVertex(ref vertex, 0);
                rect.xMin = vertex.uv0.x;
                rect.xMax = vertex.uv0.x;
                rect.yMin = vertex.uv0.y;
                rect.yMax = vertex.uv0.y;

                for (var i = 1; i < vh.currentVertCount; i++)
                {
                    vh.PopulateUIVertex(ref vertex, i);
                    rect.xMin = Mathf.Min(rect.xMin, vertex.uv0.x);
                    rect.xMax = Mathf.Max(rect.xMax, vertex.uv0.x);
                    rect.yMin = Mathf.Min(rect.yMin, vertex.uv0.y);
                    rect.yMax = Mathf.Max(rect.yMax, vertex.uv0.y);
                }
            }
            return rect;
        }
    }
}
