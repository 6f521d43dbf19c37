// Stand-in for the Unity engine: Sprite (rectangle of a texture; nothing is drawn).
using System;

namespace UnityEngine
{
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public sealed class Sprite : Object
    {
        [NonSerialized] private Texture2D m_Texture;
        [NonSerialized] private Rect m_Rect;
        [NonSerialized] private Vector2 m_Pivot;
        [NonSerialized] private float m_PixelsPerUnit = 100f;
        [NonSerialized] private Vector4 m_Border;

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }

        /// <summary>
        /// extrude and meshType are not stored, so every sprite is a four-vertex full-rect quad
        /// (see vertices and triangles), whereas Unity builds a tight outline mesh for
        /// SpriteMeshType.Tight, the default of the shorter overloads.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            // pivot is given normalized; the sprite keeps it in pixels as the engine does.
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.m_Border = border;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Vector4 border { get { return m_Border; } }

        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 center = (m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        public Vector2[] uv
        {
            get
            {
                float w = m_Texture == null || m_Texture.width == 0 ? 1f : m_Texture.width;
                float h = m_Texture == null || m_Texture.height == 0 ? 1f : m_Texture.height;
                return new[]
                {
                    new Vector2(m_Rect.xMin / w, m_Rect.yMax / h), new Vector2(m_Rect.xMax / w, m_Rect.yMax / h),
                    new Vector2(m_Rect.xMin / w, m_Rect.yMin / h), new Vector2(m_Rect.xMax / w, m_Rect.yMin / h)
                };
            }
        }

        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                return new[] { new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.min.y) };
            }
        }

        public ushort[] triangles { get { return new ushort[] { 0, 1, 2, 2, 1, 3 }; } }
    }
}
