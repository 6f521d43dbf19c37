// Stand-in for the Unity engine: Shader and Material (properties kept in memory; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds shaders, property IDs and material values in in-memory dictionaries. PropertyToID
    /// hands out IDs from 1 in the order names are first used. A Material stores its values under
    /// those IDs and returns zero, black or null for any ID that was never set.
    /// </summary>
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<int, float> s_GlobalFloats = new Dictionary<int, float>();
        private static readonly Dictionary<int, Vector4> s_GlobalVectors = new Dictionary<int, Vector4>();
        private static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

        private Shader(string name) { this.name = name; }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s) || s == null)
            {
                // An unknown name creates and caches a new Shader here. Unity's Shader.Find
                // returns null for a shader it cannot find.
                s = new Shader(name);
                s_Shaders[name] = s;
            }
            return s;
        }

        public static int PropertyToID(string name)
        {
            lock (s_PropertyIds)
            {
                int id;
                if (!s_PropertyIds.TryGetValue(name, out id))
                {
                    id = s_PropertyIds.Count + 1;
                    s_PropertyIds[name] = id;
                }
                return id;
            }
        }

        internal static string NameOfID(int id)
        {
            lock (s_PropertyIds)
            {
                foreach (KeyValuePair<string, int> p in s_PropertyIds) if (p.Value == id) return p.Key;
            }
            return null;
        }

        public bool isSupported { get { return true; } }
        /// <summary>
        /// This is fixed at 2000 for every shader. In Unity the render queue comes from the shader
        /// itself.
        /// </summary>
        public int renderQueue { get { return 2000; } }
    }

    public class Material : Object
    {
        [NonSerialized] private Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<int, Vector4> m_Vectors = new Dictionary<int, Vector4>();
        [NonSerialized] private Dictionary<int, Texture> m_Textures = new Dictionary<int, Texture>();
        [NonSerialized] private Dictionary<int, Vector2> m_TextureOffsets = new Dictionary<int, Vector2>();
        [NonSerialized] private Dictionary<int, Vector2> m_TextureScales = new Dictionary<int, Vector2>();
        [NonSerialized] private HashSet<string> m_Keywords = new HashSet<string>();
        [NonSerialized] private Shader m_Shader;
        [NonSerialized] private int m_RenderQueue = -1;

        public Material(Shader shader)
        {
            m_Shader = shader;
            name = shader == null ? string.Empty : shader.name;
        }

        public Material(Material source)
        {
            if (source == null) return;
            CopyPropertiesFromMaterial(source);
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            name = source.name;
        }

        [Obsolete("Creating materials from shader source string will be removed in the future. Use Shader assets instead.")]
        public Material(string contents) { m_Shader = Shader.Find(contents); }

        internal override Object CloneForInstantiate()
        {
            return new Material(this);
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public int renderQueue { get { return m_RenderQueue < 0 && m_Shader != null ? m_Shader.renderQueue : m_RenderQueue; } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID)
        {
            // This counts only values that were set on this material. Unity asks whether the
            // shader declares the property.
            return m_Floats.ContainsKey(nameID) || m_Vectors.ContainsKey(nameID) || m_Textures.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { m_Floats[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float v; return m_Floats.TryGetValue(nameID, out v) ? v : 0f; }
        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }
        public void SetColor(string name, Color value) { m_Vectors[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { m_Vectors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { Vector4 v; return m_Vectors.TryGetValue(nameID, out v) ? (Color)v : new Color(0f, 0f, 0f, 0f); }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { Vector4 v; return m_Vectors.TryGetValue(nameID, out v) ? v : Vector4.zero; }
        public void SetTexture(string name, Texture value) { m_Textures[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { m_Textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { Texture t; return m_Textures.TryGetValue(nameID, out t) ? t : null; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Floats = new Dictionary<int, float>(mat.m_Floats);
            m_Vectors = new Dictionary<int, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<int, Texture>(mat.m_Textures);
            m_TextureOffsets = new Dictionary<int, Vector2>(mat.m_TextureOffsets);
            m_TextureScales = new Dictionary<int, Vector2>(mat.m_TextureScales);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (KeyValuePair<int, float> p in start.m_Floats) m_Floats[p.Key] = Mathf.Lerp(p.Value, end.GetFloat(p.Key), t);
            foreach (KeyValuePair<int, Vector4> p in start.m_Vectors) m_Vectors[p.Key] = Vector4.Lerp(p.Value, end.GetVector(p.Key), t);
        }
    }
}
