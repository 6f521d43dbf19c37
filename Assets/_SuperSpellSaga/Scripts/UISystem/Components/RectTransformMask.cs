/*
 * Clips a graphic's mesh to a container RectTransform by clamping each vertex, in world space,
 * into the container's world rect and recomputing its UV. The part outside is cut away instead of
 * squeezed. The clamp is only computed when the graphic rebuilds its mesh, so the Container setter
 * and UpdateMask mark the vertices dirty to force a rebuild. Moving the container alone does not
 * re-run it.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;
using ContextMenu = UnityEngine.ContextMenu;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    /// <summary>
    /// Used to mask a component - such as an image hidden by a border - to be masked within a specific rect, even if it
    /// is outside of this rect (in world space).
    /// Requires: Graphics - like Image to actually account for these changes visually
    /// </summary>
    public class RectTransformMask : BaseMeshEffect
    {
        [SerializeField] private RectTransform container;

        public RectTransform Container
        {
            get => container;
            set
            {
                container = value;
                // Marks the mesh dirty so the new container is applied on the next rebuild.
                graphic?.SetVerticesDirty();
            }
        }

        [ContextMenu("Update mask")]
        public void UpdateMask()
        {
            graphic?.SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            var verticesCount = vh.currentVertCount;

            // Without a container the mesh is left untouched.
            if (container == null || !IsActive() || verticesCount == 0)
            {
                return;
            }

            var containerRect = container.GetWorldRect();

            // Bounds and UV rect are read before any vertex moves, so the UVs below are relative
            // to the unclipped mesh.
            var rect = vh.GetMeshBounds();
            var uvRect = vh.GetUVRect();

            var vertex = new UIVertex();

            for (var i = 0; i < verticesCount; i++)
            {
                vh.PopulateUIVertex(ref vertex, i);

                var vertexWorldPosition = (Vector2)graphic.transform.TransformPoint(vertex.position);

                // Example: a quad spanning world x 0–100 inside a container spanning 0–60 has its
                // right vertices pulled to 60.
                vertexWorldPosition.x = Mathf.Clamp(vertexWorldPosition.x, containerRect.xMin, containerRect.xMax);
                vertexWorldPosition.y = Mathf.Clamp(vertexWorldPosition.y, containerRect.yMin, containerRect.yMax);

                vertexWorldPosition = graphic.transform.InverseTransformPoint(vertexWorldPosition);

                vertex.position = vertexWorldPosition;
                // The UV comes from the clamped position: that vertex at 60 samples 60% of the way
                // across, so the texture is cropped rather than squashed.
                vertex.uv0 = GetVertexUV(vertexWorldPosition, rect, uvRect);

                vh.SetUIVertex(vertex, i);
            }
        }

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
    }
}
