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
        public static int GetLayerValueFromName(string name) { return NameToID(name); }
        public static bool IsValid(int id) { return id >= 0 && id < s_Names.Count; }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();

        public bool isEmpty { get { return m_Floats.Count == 0 && m_Vectors.Count == 0 && m_Textures.Count == 0; } }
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
        public void SetVector(string name, Vector4 value) { m_Vectors[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { m_Vectors[nameID] = value; }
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
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_SortingLayerID); } set { m_SortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public int rendererPriority { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public bool isPartOfStaticBatch { get { return false; } }
        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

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

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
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

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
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

        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_Materials); }
        public void GetMaterials(List<Material> m) { InstanceMaterials(); m.Clear(); m.AddRange(m_Materials); }
        public bool HasPropertyBlock() { return m_PropertyBlock != null && !m_PropertyBlock.isEmpty; }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_PropertyBlock = null; return; }
            if (m_PropertyBlock == null) m_PropertyBlock = new MaterialPropertyBlock();
            m_PropertyBlock.CopyFrom(properties);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { SetPropertyBlock(properties); }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_PropertyBlock == null) dest.Clear();
            else dest.CopyFrom(m_PropertyBlock);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { GetPropertyBlock(dest); }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteTileMode { Continuous = 0, Adaptive = 1 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteSortPoint { Center = 0, Pivot = 1 }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;
        [SerializeField] private SpriteDrawMode m_DrawMode;
        [SerializeField] private Vector2 m_Size = Vector2.one;
        [SerializeField] private SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; if (value != null && m_DrawMode == SpriteDrawMode.Simple) m_Size = value.bounds.size; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public bool flipY { get { return m_FlipY; } set { m_FlipY = value; } }
        public SpriteDrawMode drawMode { get { return m_DrawMode; } set { m_DrawMode = value; } }
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }
        public SpriteTileMode tileMode { get; set; }
        public float adaptiveModeThreshold { get; set; } = 0.5f;
        public SpriteSortPoint spriteSortPoint { get; set; }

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
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingLayerID { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingLayerID { get; set; }
        public int backSortingOrder { get; set; }
        public SpriteSortPoint spriteSortPoint { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool updateWhenOffscreen { get; set; }
        public Bounds localBounds { get; set; }
        public float GetBlendShapeWeight(int index) { return 0f; }
        public void SetBlendShapeWeight(int index, float value) { }
        public void BakeMesh(Mesh mesh) { }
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
                    m_Mesh = m_Mesh == null ? new Mesh() : (Mesh)Object.Instantiate(m_Mesh);
                }
                return m_Mesh;
            }
            set { m_Mesh = value; m_Instanced = true; }
        }
    }

    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }
    public enum LineAlignment { View = 0, Local = 1, TransformZ = 1 }

    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        [Obsolete("Use positionCount instead.")]
        public int numPositions { get { return positionCount; } set { positionCount = value; } }

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineTextureMode textureMode { get; set; }
        public LineAlignment alignment { get; set; }

        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
        public void SetPositions(Vector3[] positions) { if (positions != null) { positionCount = positions.Length; Array.Copy(positions, m_Positions, positions.Length); } }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public int positionCount { get { return 0; } }
        public void Clear() { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public enum BlendMode
    {
        Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6,
        DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10
    }

    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }

    [Flags]
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }

    public enum CullMode { Off = 0, Front = 1, Back = 2 }

    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
    }
}
