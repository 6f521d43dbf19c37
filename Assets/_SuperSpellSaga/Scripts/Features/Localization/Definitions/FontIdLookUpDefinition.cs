/*
 * A persisted reverse lookup from a font-and-material pair to a string id. Data is stored in two
 * levels: entries keyed by a hash of the font's name, each holding material entries keyed by a
 * hash of the material's name. GetFontId returns an empty string when either level is missing.
 * SetFontId creates missing levels and then overwrites the id. Clear removes every entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [CreateAssetMenu(fileName = "FontLookUp_", menuName = "SuperSpellSaga/Loca/Font LookUp")]
    public class FontIdLookUpDefinition : ScriptableObject
    {
        [SerializeField] private List<FontEntry> entries = new List<FontEntry>();

        public string GetFontId(TMP_FontAsset font, Material material)
        {
            var fontHashcode = GetFontHashcode(font);
            // A linear search, where the first entry with an equal hash is taken.
            var fontEntry = entries.Find(inList => inList.FontHashcode == fontHashcode);

            if (fontEntry != null)
            {
                var materialHashcode = GetMaterialHashcode(material);
                var materialEntry = fontEntry.Materials.Find(inList => inList.MaterialHashcode == materialHashcode);

                // A known font with an unknown material gives the same empty string as an unknown
                // font. Callers cannot tell these two cases apart.
                return materialEntry == null
                    ? string.Empty
                    : materialEntry.Id;
            }

            return string.Empty;
        }

        public void SetFontId(string id, FontPreset font)
        {
            var fontHashcode = GetFontHashcode(font.FontAsset);
            var fontEntry = entries.Find(inList => inList.FontHashcode == fontHashcode);
            // Missing levels are created on demand, which makes SetFontId an insert-or-update
            // operation.
            if (fontEntry == null)
            {
                fontEntry = new FontEntry();
                fontEntry.FontHashcode = fontHashcode;
                entries.Add(fontEntry);
            }

            var materialHashcode = GetMaterialHashcode(font.Material);
            var materialEntry = fontEntry.Materials.Find(inList => inList.MaterialHashcode == materialHashcode);
            if (materialEntry == null)
            {
                materialEntry = new MaterialEntry();
                materialEntry.MaterialHashcode = materialHashcode;
                fontEntry.Materials.Add(materialEntry);
            }

            // The last SetFontId call for a given font and material pair decides its id.
            materialEntry.Id = id;
        }

        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// Keys come from asset names, not object references. Two different assets with the same
        /// name therefore share one entry.
        /// </summary>
        private int GetFontHashcode(TMP_FontAsset fontAsset) => fontAsset.name.GetHashCode();
        private int GetMaterialHashcode(Material material) => material.name.GetHashCode();


        [System.Serializable]
        private class FontEntry
        {
            public int FontHashcode;
            /// <summary>
            /// Initialized here so that Materials.Find works on an entry that SetFontId has just
            /// created.
            /// </summary>
            public List<MaterialEntry> Materials = new List<MaterialEntry>();
        }

        [System.Serializable]
        private class MaterialEntry
        {
            public int MaterialHashcode;
            public string Id;
        }
    }
}
