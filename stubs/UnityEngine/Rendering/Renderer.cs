// Stand-in for the Unity engine: renderers (materials, sorting, colours kept; nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public struct SortingLayer
    {
        private int m_Id;
        private static readonly List<string> s_Names = new List<string> { "Default" };

        public int id { get { return m_Id; } }
        public string name { get { return IDToName(m_Id); } }
        public int value { get { return GetLayerValueFromID(m_Id); } }

        public static SortingLayer[] layers
        {
            get
            {
                SortingLayer[] r = new SortingLayer[s_Names.Count];
                for (int i = 0; i < r.Length; i++) r[i].m_Id = i;
                return r;
            }
        }

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = s_Names.IndexOf(name);
            if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
            return i;
        }

        public static string IDToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "<unknown layer>"; }
        public static int GetLayerValueFromID(int id) { return id; }
        public static bool IsValid(int id) { return id >= 0 && id < s_Names.Count; }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        public void Clear() { m_Floats.Clear(); m_Vectors.Clear(); m_Textures.Clear(); }
        public void SetFloat(string name, float value) { m_Floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float v; return m_Floats.TryGetValue(nameID, out v) ? v : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public void SetColor(string name, Color value) { m_Vectors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Vectors[nameID] = value; }
        public Color GetColor(string name) { Vector4 v; return m_Vectors.TryGetValue(Shader.PropertyToID(name), out v) ? (Color)v : Color.clear; }
        public Vector4 GetVector(string name) { Vector4 v; return m_Vectors.TryGetValue(Shader.PropertyToID(name), out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { m_Textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(Shader.PropertyToID(name), out t) ? t : null; }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            Clear();
            foreach (KeyValuePair<int, float> p in other.m_Floats) m_Floats[p.Key] = p.Value;
            foreach (KeyValuePair<int, Vector4> p in other.m_Vectors) m_Vectors[p.Key] = p.Value;
            foreach (KeyValuePair<int, Texture> p in other.m_Textures) m_Textures[p.Key] = p.Value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;
        [NonSerialized] private bool m_MaterialsInstanced;
        [NonSerialized] private MaterialPropertyBlock m_PropertyBlock;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        /// <summary>
        /// This only checks the enabled flag and whether the object is active, whereas Unity's
        /// isVisible is true only when some camera actually sees the renderer.
        /// </summary>
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        /// <summary>
        /// Every renderer without an override gets a zero-size box at the transform position,
        /// whereas Unity computes world bounds from the drawn geometry, including for MeshRenderer.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material
        {
            get
            {
                InstanceMaterials();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set
            {
                sharedMaterial = value;
                m_MaterialsInstanced = true;
            }
        }

        private void InstanceMaterials()
        {
            if (m_MaterialsInstanced) return;
            m_MaterialsInstanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] == null) continue;
                Material copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_PropertyBlock = null; return; }
            if (m_PropertyBlock == null) m_PropertyBlock = new MaterialPropertyBlock();
            m_PropertyBlock.CopyFrom(properties);
        }

        /// <summary>
        /// materialIndex is ignored, so one block is shared by all materials, whereas Unity keeps a
        /// separate block per material index.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { SetPropertyBlock(properties); }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_PropertyBlock == null) dest.Clear();
            else dest.CopyFrom(m_PropertyBlock);
        }

        /// <summary>
        /// materialIndex is ignored and the single shared block is returned, as SetPropertyBlock
        /// stores only one.
        /// </summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { GetPropertyBlock(dest); }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode;
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;

        /// <summary>A sprite renderer starts with the engine's default sprite material.</summary>
        public SpriteRenderer() { sharedMaterial = new Material("Sprites/Default"); }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; if (value != null && m_DrawMode == SpriteDrawMode.Simple) m_Size = value.bounds.size; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }

        /// <summary>
        /// Only the sprite's box is scaled and its centre transformed, so a rotated sprite gets its
        /// unrotated box, whereas Unity's world bounds enclose the rotated sprite.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = m_Sprite.bounds;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), Vector3.Scale(b.size, scale));
            }
        }
    }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public bool isCustomRangeActive { get; set; }
        public int frontSortingLayerID { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingLayerID { get; set; }
        public int backSortingOrder { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool m_Instanced;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Instanced = false; } }

        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Instanced = true;
                    m_Mesh = m_Mesh == null ? new Mesh() : Object.Instantiate(m_Mesh);
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        /// <summary>
        /// No trail points are ever recorded in this stub, so positionCount is always 0 and Clear
        /// has nothing to remove, unlike Unity, which builds the trail as the object moves.
        /// </summary>
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }
}

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
}
