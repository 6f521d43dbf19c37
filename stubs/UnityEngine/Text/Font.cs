// Stand-in for the Unity engine: fonts and text layout enums (no glyphs are rendered).
using System;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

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
        public string[] fontNames { get; set; } = new string[0];
        public bool dynamic { get { return true; } }
        public int fontSize { get; set; } = 14;
        public int ascent { get { return fontSize; } }
        public int lineHeight { get { return fontSize + 2; } }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames.Length > 0 ? fontnames[0] : string.Empty) { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }

        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }

        public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal); }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size <= 0 ? fontSize : size;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = (int)(s * 0.6f), glyphWidth = (int)(s * 0.6f), glyphHeight = s };
            return true;
        }

        internal static void RaiseTextureRebuilt(Font f) { if (textureRebuilt != null) textureRebuilt(f); }
    }
}
