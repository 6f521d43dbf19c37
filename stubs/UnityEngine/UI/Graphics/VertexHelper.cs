// Stand-in for the Unity engine: VertexHelper, the vertex and triangle lists a UI graphic fills and mesh effects change.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }

        public int currentVertCount { get { return m_Vertices.Count; } }

        public int currentIndexCount { get { return m_Indices.Count; } }

        public void Clear()
        {
            m_Vertices.Clear();
            m_Indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent)
        {
            UIVertex vertex = UIVertex.simpleVert;
            vertex.position = position;
            vertex.color = color;
            vertex.uv0 = uv0;
            vertex.uv1 = uv1;
            vertex.normal = normal;
            vertex.tangent = tangent;
            m_Vertices.Add(vertex);
        }

        public void AddVert(Vector3 position, Color32 color, Vector4 uv0)
        {
            AddVert(position, color, uv0, Vector4.zero, UIVertex.simpleVert.normal, UIVertex.simpleVert.tangent);
        }

        public void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        /// <summary>Adds four vertices as two triangles (0-1-2, 2-3-0).</summary>
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++) AddVert(verts[i]);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            if (verts != null) m_Vertices.AddRange(verts);
            if (indices != null) m_Indices.AddRange(indices);
        }

        /// <summary>Replaces the content with a list where every three vertices make one triangle.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            m_Vertices.AddRange(verts);
            for (int i = 0; i + 2 < verts.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
        }

        /// <summary>Writes the triangles out as a list of vertices, three per triangle.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null) return;
            stream.Clear();
            foreach (int index in m_Indices) stream.Add(m_Vertices[index]);
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
