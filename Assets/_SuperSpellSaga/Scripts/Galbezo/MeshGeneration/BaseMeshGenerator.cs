using System.Collections.Generic;
using UnityEngine;

namespace Galbezo.MeshGeneration
{
    /// <summary>
    /// Builds a mesh from code into the MeshFilter of its game object. Subclasses fill the vertex
    /// lists in GenerateMeshData; the mesh is rebuilt in the next LateUpdate after SetMeshDirty.
    /// Vertex colors are written only when the subclass supports them.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public abstract class BaseMeshGenerator : MonoBehaviour
    {
        [SerializeField] private Vector3 meshRotation = Vector3.zero;

        protected readonly List<Vector3> Vertices = new List<Vector3>();
        protected readonly List<Vector2> Uvs = new List<Vector2>();
        protected readonly List<Vector4> Tangents = new List<Vector4>();
        protected readonly List<Color> Colors = new List<Color>();
        protected readonly List<int> Triangles = new List<int>();

        /// <summary>
        /// The tangent of every vertex of the flat meshes: along x, facing the camera.
        /// </summary>
        protected static readonly Vector4 Tangent = new Vector4(1f, 0f, 0f, -1f);

        private Mesh mesh;
        private bool isMeshDirty = true;

        protected Quaternion MeshRotation
        {
            get { return Quaternion.Euler(meshRotation); }
        }

        protected virtual bool SupportsvertexColor
        {
            get { return false; }
        }

        protected abstract string MeshName { get; }

        protected abstract void GenerateMeshData();

        public void SetMeshDirty()
        {
            isMeshDirty = true;
        }

        protected virtual void LateUpdate()
        {
            if (isMeshDirty)
            {
                RebuildMesh();
            }
        }

        private void RebuildMesh()
        {
            isMeshDirty = false;

            Vertices.Clear();
            Uvs.Clear();
            Tangents.Clear();
            Colors.Clear();
            Triangles.Clear();
            GenerateMeshData();

            if (mesh == null)
            {
                mesh = new Mesh();
                mesh.name = MeshName;
            }

            mesh.Clear();
            mesh.SetVertices(Vertices);
            mesh.SetUVs(0, Uvs);
            mesh.SetTangents(Tangents);
            if (SupportsvertexColor)
            {
                mesh.SetColors(Colors);
            }
            mesh.SetTriangles(Triangles, 0);
            mesh.RecalculateBounds();

            GetComponent<MeshFilter>().sharedMesh = mesh;
        }
    }
}
