/*
 * Builds a circle or ring mesh of radius 0.5 centred on the origin. Every property setter stores
 * its value and then calls SetMeshDirty. GenerateMeshData steps through the arc one angle at a
 * time. For each pair of neighbouring sample angles, StepThroughPointsAndFill produces the four
 * corners of a quad, and AddCircleVertex writes each corner with its UV and colour into the base
 * class's lists.
 */
using System;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Galbezo.MeshGeneration
{
    [AddComponentMenu("Mesh/MeshCircle")]
    public class MeshCircle : BaseMeshGenerator
    {
        [Tooltip("Color of the circle mesh")]
        [SerializeField]
        private Color m_Color = Color.white;
        
        [Tooltip("The circular fill percentage of the primitive, affected by FixedToSegments")]
        [Range(0f, 100f)]
        [SerializeField]
        private int m_fillPercent = 100;
        public int FillPercent { get { return m_fillPercent; } set { m_fillPercent = value; SetMeshDirty(); } }

        [Tooltip("Draw the primitive filled or as a line")]
        [SerializeField]
        private bool m_fill = true;
        public bool Fill { get { return m_fill; } set { m_fill = value; SetMeshDirty(); } }

        [Tooltip("If not filled, the thickness of the primitive line")]
        [Range(0f, 1f)]
        [SerializeField]
        private float m_thickness = 0.25f;        
        public float Thickness { get { return m_thickness; } set { m_thickness = value; SetMeshDirty(); } }

        [Tooltip("The number of segments to draw the primitive, more segments = smoother primitive")]
        [Range(3f, 60f)]
        [SerializeField]
        private int m_segments = 32;
        public int Segments { get { return m_segments; } set { m_segments = value; SetMeshDirty(); } }
        
        [Tooltip("UICircle is counterclockwise")]
        [SerializeField]
        private bool m_counterclockwise = true;
        public bool Counterclockwise { get { return m_counterclockwise; } set { m_counterclockwise = value; SetMeshDirty(); } }

        private static readonly float Radius = 0.5f;

        /// <summary>
        ///     Color of the primitive
        /// </summary>
        public Color Color { get { return m_Color; } set { m_Color = value; SetMeshDirty(); } }

        /// <summary>
        /// MeshCircle supports vertex color
        /// </summary>
        protected override bool SupportsvertexColor => true;
        protected override string MeshName => "Procedural CircleMesh";

        /// <summary>
        /// Copies the properties of a UICircle component into this MeshCircle
        /// </summary>
        /// <param name="circle">The UICircle to copy from</param>
        public void CopyPropertiesFromUiGradient(UICircle circle)
        {
            m_Color = circle.color;
            m_fill = circle.Fill;
            m_fillPercent = circle.FillPercent;
            m_segments = circle.Segments;
            
            // Half the UICircle's rect width is its radius in pixels, so dividing the pixel
            // thickness by it gives the 0–1 fraction used here: Thickness 10 on a 100-wide rect
            // gives 10 / 50 = 0.2. A zero or negative width leaves m_thickness unchanged, and the
            // direction flag is not copied.
            float width = circle.GetComponent<RectTransform>().rect.width / 2;

            if (width > 0)
            {
                m_thickness = circle.Thickness / width;
            }

            SetMeshDirty();
        }

        protected override void GenerateMeshData()
        {
            Vector3 previousOuterPosition = new Vector3(Radius, 0, 0);
            // A filled circle has no inner ring, so the inner position starts at the centre.
            Vector3 previousInnerPosition = !m_fill ? new Vector3((1 - m_thickness) * Radius, 0, 0) : Vector3.zero;
            Vector3 pos0, pos1, pos2, pos3;

            // The radians between samples are the filled fraction of a full turn split into
            // m_segments steps. For example, 50% with 32 segments gives 0.5 × 2π / 32 ≈ 0.098. The
            // last pass reaches m_segments × stepSize, which is exactly the filled arc.
            float stepSize = (m_fillPercent / 100f) * (2 * Mathf.PI) / m_segments;

            if (m_counterclockwise)
            {
                // A negative step walks the arc the other way, which also reverses the winding of
                // every triangle.
                stepSize *= -1;
            }

            //Go through all steps
            float step = 0;
            for (int i = 0; i < m_segments + 1; i++)
            {
                float c = Mathf.Cos(step);
                float s = Mathf.Sin(step);

                //Rotate through all points and fill the mesh as you go
                StepThroughPointsAndFill(Radius, (1 - m_thickness) * Radius, ref previousOuterPosition, ref previousInnerPosition, out pos0, out pos1, out pos2, out pos3, c, s);
                
                AddCircleVertex(pos0);
                AddCircleVertex(pos1);
                AddCircleVertex(pos2);
                AddCircleVertex(pos3);
                
                // Each pass adds four vertices, so its indices start at i × 4, which assumes the
                // vertex list was empty when generation began. Triangles (0,3,1) and (1,3,2) split
                // the quad along the edge from the new outer point to the previous inner point.
                // When the circle is filled, corners 2 and 3 are both the centre, so the first
                // triangle is a pie slice and the second has no area.
                Triangles.Add(i * 4 + 0);
                Triangles.Add(i * 4 + 3);
                Triangles.Add(i * 4 + 1);
                Triangles.Add(i * 4 + 1);
                Triangles.Add(i * 4 + 3);
                Triangles.Add(i * 4 + 2);

                step += stepSize;
            }
        }

        private void AddCircleVertex(Vector3 position)
        {
            Vertices.Add(MeshRotation * position);
            // x from 0.5 to −0.5 maps to u from 0 to 0.5, and y from −0.5 to 0.5 maps to v from 0
            // to 1.
            Uvs.Add(new Vector2(position.x * -0.25f / Radius + 0.25f, position.y * 0.5f / Radius + 0.5f));
            Tangents.Add(Tangent);
            Colors.Add(m_Color);
        }

        /// <summary>
        /// Caclulates new sample point
        /// </summary>
        private void StepThroughPointsAndFill(float outer, float inner, ref Vector3 previousOuterPosition, ref Vector3 previousInnerPosition, out Vector3 pos0, out Vector3 pos1, out Vector3 pos2, out Vector3 pos3, float c, float s)
        {
            // The corners run previous outer, new outer, new inner, previous inner, matching the
            // index order in GenerateMeshData. The new points are written back through ref so the
            // next call starts from them.
            pos0 = previousOuterPosition;
            pos1 = new Vector2(outer * c, outer * s);
            if (m_fill)
            {
                pos2 = Vector2.zero;
                pos3 = Vector2.zero;
            }
            else
            {
                pos2 = new Vector2(inner * c, inner * s);
                pos3 = previousInnerPosition;
            }
            
            previousOuterPosition = pos1;
            previousInnerPosition = pos2;
        }
    }
}
