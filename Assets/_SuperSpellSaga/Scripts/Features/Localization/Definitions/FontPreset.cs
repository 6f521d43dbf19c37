/*
 * A serializable pairing of a TextMeshPro font asset and a material. Both are read-only through
 * properties and set only by Create or by serialization.
 */
using TMPro;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Localization.Definitions
{
    [System.Serializable]
    public class FontPreset
    {
        [SerializeField] private TMP_FontAsset fontAsset;
        [SerializeField] private Material material;

        public TMP_FontAsset FontAsset
        {
            get { return fontAsset; }
        }

        public Material Material
        {
            get { return material; }
        }

        /// <summary>
        /// Used by FontDefinition.DefaultPreset to pair a font with its own material.
        /// </summary>
        public static FontPreset Create(TMP_FontAsset font, Material material)
        {
            return new FontPreset()
            {
                fontAsset = font,
                material = material
            };
        }
    }
}
