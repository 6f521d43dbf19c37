// Stand-in for TextMesh Pro: TMP_Settings (the project's default font; the stand-in font covers the Latin script, general punctuation and currency signs).
namespace TMPro
{
    public class TMP_Settings
    {
        private static TMP_FontAsset s_DefaultFontAsset;

        public static TMP_FontAsset defaultFontAsset
        {
            get
            {
                if (s_DefaultFontAsset == null)
                {
                    s_DefaultFontAsset = UnityEngine.ScriptableObject.CreateInstance<TMP_FontAsset>();
                    s_DefaultFontAsset.name = "Default Font";
                    s_DefaultFontAsset.AddCharacters(0x0009, 0x000A);
                    s_DefaultFontAsset.AddCharacters(0x0020, 0x007E);
                    s_DefaultFontAsset.AddCharacters(0x00A0, 0x024F);
                    s_DefaultFontAsset.AddCharacters(0x2000, 0x206F);
                    s_DefaultFontAsset.AddCharacters(0x20A0, 0x20BF);
                }
                return s_DefaultFontAsset;
            }
        }
    }
}
