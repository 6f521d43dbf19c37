// Stand-in for the Unity engine: sprite atlases (an atlas holds the sprites code adds; late binding raises atlasRequested).
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly List<Sprite> m_Sprites = new List<Sprite>();

        public bool isVariant { get { return false; } }
        public string tag { get { return name; } }
        public int spriteCount { get { return m_Sprites.Count; } }

        public bool CanBindTo(Sprite sprite) { return sprite != null && m_Sprites.Contains(sprite); }

        public Sprite GetSprite(string name)
        {
            foreach (Sprite s in m_Sprites)
            {
                if (s != null && (s.name == name || s.name == name + "(Clone)")) return (Sprite)Instantiate(s);
            }
            return null;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, m_Sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = (Sprite)Instantiate(m_Sprites[i]);
            return n;
        }

        public int GetSprites(Sprite[] sprites, string name)
        {
            int n = 0;
            foreach (Sprite s in m_Sprites)
            {
                if (n >= sprites.Length) break;
                if (s != null && s.name == name) sprites[n++] = (Sprite)Instantiate(s);
            }
            return n;
        }

        internal void Add(Sprite sprite) { if (sprite != null) m_Sprites.Add(sprite); }
    }

    public class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;

        internal static bool RequestAtlas(string tag)
        {
            if (atlasRequested == null) return false;
            atlasRequested(tag, Register);
            return true;
        }

        private static void Register(SpriteAtlas atlas)
        {
            if (atlasRegistered != null) atlasRegistered(atlas);
        }
    }
}
