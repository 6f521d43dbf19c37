// Stand-in for TextMesh Pro: TMP_FontAsset (its material, the characters it holds and its fallback fonts).
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        [SerializeField] public Material material;
        [SerializeField] public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();

        private readonly HashSet<uint> m_Characters = new HashSet<uint>();

        internal void AddCharacters(uint first, uint last)
        {
            for (uint c = first; c <= last; c++) m_Characters.Add(c);
        }

        public bool HasCharacter(int character)
        {
            return m_Characters.Contains((uint)character);
        }

        /// <summary>Whether this font (and, if asked, one of its fallbacks, searched depth first once each) holds the character.</summary>
        public bool HasCharacter(char character, bool searchFallbacks = false, bool tryAddCharacter = false)
        {
            if (m_Characters.Contains(character)) return true;
            if (!searchFallbacks) return false;
            var visited = new HashSet<TMP_FontAsset> { this };
            return FallbacksHave(this, character, visited);
        }

        private static bool FallbacksHave(TMP_FontAsset font, char character, HashSet<TMP_FontAsset> visited)
        {
            if (font.fallbackFontAssetTable == null) return false;
            foreach (TMP_FontAsset fallback in font.fallbackFontAssetTable)
            {
                if (fallback == null || !visited.Add(fallback)) continue;
                if (fallback.m_Characters.Contains(character)) return true;
                if (FallbacksHave(fallback, character, visited)) return true;
            }
            return false;
        }
    }
}
