/*
 * An asset that maps string ids to FontPresets, with a fallback built from defaultFont. GetPreset
 * resolves an id by a linear scan. An empty id or an id with no match returns the default preset,
 * or null when useDefaultPreset is false. HasPreset uses the same scan, so it agrees with
 * GetPreset about which ids exist.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [CreateAssetMenu(fileName = "Font_", menuName = "SuperSpellSaga/Loca/Font")]
    public class FontDefinition : ScriptableObject
    {
        [SerializeField] private TMP_FontAsset defaultFont;
        [SerializeField] private List<Entry> entries = new List<Entry>();

        [System.Serializable]
        private class Entry
        {
            public string Id;
            public FontPreset Font;
        }

        public FontPreset DefaultPreset
        {
            // Builds a new preset on every access, pairing defaultFont with that asset's own
            // material.
            get { return FontPreset.Create(defaultFont, defaultFont.material); }
        }

        public bool HasPreset(string id)
        {
            foreach (var entry in entries)
            {
                // The first entry with a matching id wins, so a later duplicate id is never
                // returned.
                if (entry.Id == id)
                {
                    return true;
                }
            }

            return false;
        }

        public FontPreset GetPreset(string id, bool useDefaultPreset = true)
        {
            if (string.IsNullOrEmpty(id))
            {
                // Example: GetPreset("", false) returns null, and GetPreset("", true) returns a
                // default preset.
                return useDefaultPreset ? DefaultPreset : null;
            }

            foreach (var entry in entries)
            {
                if (entry.Id == id)
                {
                    return entry.Font;
                }
            }

            return useDefaultPreset ? DefaultPreset : null;
        }
    }
}
