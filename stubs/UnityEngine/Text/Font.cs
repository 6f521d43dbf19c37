// Stand-in for the Unity engine: fonts (no glyphs are rendered).
using System;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        public int advance { get; set; }
        public int glyphWidth { get; set; }
        public int glyphHeight { get; set; }
    }

    public sealed class Font : Object
    {
        public static event Action<Font> textureRebuilt;

        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; }
        public int fontSize { get; set; } = 14;

        /// <summary>
        /// Always true, unlike Unity, which checks whether the font has the character.
        /// </summary>
        public bool HasCharacter(char c) { return true; }

        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }

        /// <summary>
        /// Always succeeds, unlike Unity, which returns false for characters not yet requested into
        /// the font texture.
        /// </summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size <= 0 ? fontSize : size;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = (int)(s * 0.6f), glyphWidth = (int)(s * 0.6f), glyphHeight = s };
            return true;
        }
    }
}
