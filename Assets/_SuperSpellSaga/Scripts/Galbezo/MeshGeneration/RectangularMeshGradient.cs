/*
 * Builds a unit square centred on the origin whose colour runs from startColor to endColor, either
 * horizontally or vertically. When both offsets are near zero, GenerateMeshData makes a plain
 * four-vertex quad. Otherwise it makes an eight-vertex strip of three bands: a solid start band, a
 * blending middle band and a solid end band. The layout methods first fill the shared pos0–pos7
 * fields, then GenerateComplexQuads writes those corners with their colours, and only then are the
 * triangle indices added. The copy methods and MultiplyColors change colours or offsets and then
 * call SetMeshDirty.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Galbezo.MeshGeneration
{
    [AddComponentMenu("Mesh/RectangularMeshGradient")]
    public class RectangularMeshGradient : BaseMeshGenerator
    {
        enum GradientModes
        {
            Horizontal,
            Vertical
        }

        private static readonly float HalfSize = 0.5f;
        
        [SerializeField]
        private Color startColor = Color.white;
        [SerializeField]
        private Color endColor = Color.black;
        
        [SerializeField]
        private GradientModes gradientMode;

        [SerializeField, Range(0, 1)]
        private float startOffset;
        [SerializeField, Range(0, 1)]
        private float endOffset;
        
        /// <summary>
        /// These scratch corner positions are shared between methods. Each layout sets all eight of
        /// them before GenerateComplexQuads reads them.
        /// </summary>
        private Vector3 pos0, pos1, pos2, pos3, pos4, pos5, pos6, pos7;
        
        /// <summary>
        /// Copies the properties of a RectangularUIGradient component into this RectangularMeshGradient
        /// </summary>
        /// <param name="uiGradient">The RectangularUIGradient to copy from</param>
        public void CopyPropertiesFromUiGradient(RectangularUIGradient uiGradient)
        {
            // The cast keeps the source's underlying value. A value that is neither Horizontal nor
            // Vertical makes GenerateMeshData throw ArgumentOutOfRangeException.
            gradientMode = (GradientModes)uiGradient.GradientMode;
            startColor = uiGradient.StartColor;
            startOffset = uiGradient.StartOffset;
            endColor = uiGradient.EndColor;
            endOffset = uiGradient.EndOffset;

            SetMeshDirty();
        }
        
        /// <summary>
        /// Copies the properties of a UIGradient component into this RectangularMeshGradient
        /// </summary>
        /// <param name="uiGradient">The UIGradient to copy from</param>
        public void CopyPropertiesFromUiGradient(UIGradient uiGradient)
        {
            // UIGradient supplies no direction here, so the horizontal layout is always used.
            gradientMode = GradientModes.Horizontal;
            startColor = uiGradient.StartColor;
            startOffset = uiGradient.StartOffset;
            endColor = uiGradient.EndColor;
            endOffset = uiGradient.EndOffset;

            SetMeshDirty();
        }

        public void MultiplyColors(Color color)
        {
            // Multiplication is per channel, alpha included, and it compounds. Multiplying white
            // twice by (0.5, 0.5, 0.5, 1) leaves (0.25, 0.25, 0.25, 1).
            startColor *= color;
            endColor *= color;
            SetMeshDirty();
        }

        /// <summary>
        /// The rectangular gradient supports vertex color
        /// </summary>
        protected override bool SupportsvertexColor => true;

        /// <summary>
        /// The rectangular gradient  generates a mesh with a specific name
        /// </summary>
        protected override string MeshName => "Procedural RectangularGradient";

        protected override void GenerateMeshData()
        {
            // Offsets at or below 0.0001 count as zero. The solid bands would then have no width,
            // so four vertices are enough.
            if (startOffset <= 0.0001f && endOffset <= 0.0001f)
            {
                GenerateSimpleMesh();
                return;
            }

            switch (gradientMode)
            {
                case GradientModes.Horizontal:
                    GenerateHorizontalMesh();
                    break;
                case GradientModes.Vertical:
                    GenerateVerticalMesh();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void GenerateSimpleMesh()
        {
            pos0 = new Vector3(HalfSize, HalfSize, 0);
            pos1 = new Vector3(-HalfSize, HalfSize, 0);
            pos2 = new Vector3(-HalfSize, -HalfSize, 0);
            pos3 = new Vector3(HalfSize, -HalfSize, 0);
            
            AddGradientVertex(pos0);
            AddGradientVertex(pos1);
            AddGradientVertex(pos2);
            AddGradientVertex(pos3);

            Triangles.Add(0);
            Triangles.Add(3);
            Triangles.Add(1);
            Triangles.Add(1);
            Triangles.Add(3);
            Triangles.Add(2);

            // AddGradientVertex without a colour adds none, so colours are appended here in vertex
            // order. Horizontal gives startColor to the x = +0.5 corners and endColor to the x =
            // −0.5 corners. Vertical gives startColor to the top corners.
            switch (gradientMode)
            {
                case GradientModes.Horizontal:
                    Colors.Add(startColor);
                    Colors.Add(endColor);
                    Colors.Add(endColor);
                    Colors.Add(startColor);
                    break;
                case GradientModes.Vertical:
                    Colors.Add(startColor);
                    Colors.Add(startColor);
                    Colors.Add(endColor);
                    Colors.Add(endColor);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void GenerateHorizontalMesh()
        {
            pos0 = new Vector3(HalfSize, HalfSize, 0);
            // This is the inner edge of the start band, measured from the right edge. startOffset
            // 0.2 gives x = (1 − 0.4) × 0.5 = 0.3, so the solid start band covers the right 20% of
            // the width.
            pos1 = new Vector3((1- 2 * startOffset) * HalfSize, HalfSize, 0);
            pos2 = new Vector3((1- 2 * startOffset) * HalfSize, -HalfSize, 0);
            pos3 = new Vector3(HalfSize, -HalfSize, 0);
            // This is the inner edge of the end band, measured from the left edge. endOffset 0.2
            // gives x = (0.4 − 1) × 0.5 = −0.3. Corners 1 and 2 carry startColor and corners 4 and
            // 5 carry endColor, so the band between them blends.
            pos4 = new Vector3((2 * endOffset - 1) * HalfSize, HalfSize, 0);
            pos5 = new Vector3((2 * endOffset - 1) * HalfSize, -HalfSize, 0);
            pos6 = new Vector3(-HalfSize, HalfSize, 0);
            pos7 = new Vector3(-HalfSize, -HalfSize, 0);
            
            GenerateComplexQuads();

            // Three quads run from right to left: the start band (0,3,1 and 1,3,2), the blend band
            // (1,2,4 and 4,2,5) and the end band (4,5,6 and 6,5,7). While the bands do not
            // overlap, each triangle has the same clockwise x–y order as the simple quad.
            Triangles.Add(0);
            Triangles.Add(3);
            Triangles.Add(1);
            Triangles.Add(1);
            Triangles.Add(3);
            Triangles.Add(2);
            Triangles.Add(1);
            Triangles.Add(2);
            Triangles.Add(4);
            Triangles.Add(4);
            Triangles.Add(2);
            Triangles.Add(5);
            Triangles.Add(4);
            Triangles.Add(5);
            Triangles.Add(6);
            Triangles.Add(6);
            Triangles.Add(5);
            Triangles.Add(7);
        }

        private void GenerateVerticalMesh()
        {
            pos0 = new Vector3(HalfSize, HalfSize, 0);
            // These are the horizontal bands turned to run top to bottom: startOffset is measured
            // down from y = +0.5 and endOffset up from y = −0.5.
            pos1 = new Vector3(HalfSize, (1- 2 * startOffset) * HalfSize, 0);
            pos2 = new Vector3(-HalfSize, (1- 2 * startOffset) * HalfSize, 0);
            pos3 = new Vector3(-HalfSize, HalfSize, 0);
            pos4 = new Vector3(HalfSize, (2 * endOffset - 1) * HalfSize, 0);
            pos5 = new Vector3(-HalfSize, (2 * endOffset - 1) * HalfSize, 0);
            pos6 = new Vector3(HalfSize, -HalfSize, 0);
            pos7 = new Vector3(-HalfSize, -HalfSize, 0);
            
            GenerateComplexQuads();

            // The index order differs from the horizontal case only because the corners are
            // numbered differently. Each triangle keeps the same clockwise x–y order.
            Triangles.Add(0);
            Triangles.Add(1);
            Triangles.Add(3);
            Triangles.Add(1);
            Triangles.Add(2);
            Triangles.Add(3);
            Triangles.Add(1);
            Triangles.Add(4);
            Triangles.Add(2);
            Triangles.Add(4);
            Triangles.Add(5);
            Triangles.Add(2);
            Triangles.Add(4);
            Triangles.Add(6);
            Triangles.Add(5);
            Triangles.Add(6);
            Triangles.Add(7);
            Triangles.Add(5);
        }
        
        private void GenerateComplexQuads()
        {
            // Corners 0–3 always take startColor and corners 4–7 endColor, so every layout must
            // number its start-band corners first.
            AddGradientVertex(pos0, startColor);
            AddGradientVertex(pos1, startColor);
            AddGradientVertex(pos2, startColor);
            AddGradientVertex(pos3, startColor);
            AddGradientVertex(pos4, endColor);
            AddGradientVertex(pos5, endColor);
            AddGradientVertex(pos6, endColor);
            AddGradientVertex(pos7, endColor);
        }

        private void AddGradientVertex(Vector3 position)
        {
            Vertices.Add(MeshRotation * position);
            // x from 0.5 to −0.5 maps to u from 0 to 1, and y from −0.5 to 0.5 maps to v from 0 to
            // 1.
            Uvs.Add(new Vector2(position.x * -0.5f / HalfSize + 0.5f, position.y * 0.5f / HalfSize + 0.5f));
            Tangents.Add(Tangent);
        }

        private void AddGradientVertex(Vector3 position, Color color)
        {
            AddGradientVertex(position);
            Colors.Add(color);
        }
    }
}
