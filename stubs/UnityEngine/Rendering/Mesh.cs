// Stand-in for the Unity engine: Mesh (vertex data kept in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Vector2[] m_UV2 = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        public Mesh() { }

        internal override Object CloneForInstantiate()
        {
            Mesh m = new Mesh();
            m.m_Vertices = (Vector3[])m_Vertices.Clone();
            m.m_Normals = (Vector3[])m_Normals.Clone();
            m.m_Tangents = (Vector4[])m_Tangents.Clone();
            m.m_UV = (Vector2[])m_UV.Clone();
            m.m_UV2 = (Vector2[])m_UV2.Clone();
            m.m_Colors = (Color[])m_Colors.Clone();
            m.m_Triangles = (int[])m_Triangles.Clone();
            m.m_Bounds = m_Bounds;
            return m;
        }

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])m_UV2.Clone(); } set { m_UV2 = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); } }
        public Color32[] colors32
        {
            get { Color32[] r = new Color32[m_Colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_Colors[i]; return r; }
            set { m_Colors = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < m_Colors.Length; i++) m_Colors[i] = value[i]; }
        }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); } }
        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void Clear() { Clear(true); }

        /// <summary>
        /// keepVertexLayout is ignored in this stub, and every array and the bounds are emptied
        /// either way, whereas Unity keeps the vertex attribute layout when the flag is true.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Tangents = new Vector4[0];
            m_UV = new Vector2[0]; m_UV2 = new Vector2[0]; m_Colors = new Color[0]; m_Triangles = new int[0];
            m_Bounds = new Bounds();
        }

        public void SetVertices(List<Vector3> inVertices) { m_Vertices = inVertices.ToArray(); }
        public void SetTangents(List<Vector4> inTangents) { m_Tangents = inTangents.ToArray(); }
        public void SetColors(List<Color> inColors) { m_Colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        /// <summary>
        /// Only channels 0 and 1 are kept, and any other channel is silently dropped, whereas Unity
        /// accepts UV channels 0 to 7.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_UV = uvs.ToArray(); else if (channel == 1) m_UV2 = uvs.ToArray(); }
        /// <summary>
        /// This overload stores nothing in this stub, unlike Unity, which writes four-component UVs
        /// to the channel.
        /// </summary>
        public void SetUVs(int channel, List<Vector4> uvs) { }
        /// <summary>
        /// The submesh index is ignored in both overloads, and the whole triangle list is replaced,
        /// whereas Unity sets the indices of the given submesh only.
        /// </summary>
        public void SetTriangles(List<int> triangles, int submesh) { m_Triangles = triangles.ToArray(); }
        public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            m_Bounds = b;
        }
    }
}
