/*
 * Definition asset holding a gradient's start and end colors plus a separate preview color.
 * Identity comes from the id in ADefinition.
 */
using Assets._SuperSpellSaga.Scripts.Features.Common.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Icons
{
    [CreateAssetMenu(menuName = "SuperSpellSaga/UI/Color Gradient")]
    public class ColorGradientDefinition : ADefinition
    {
        /// <summary>
        /// Set on its own rather than derived from the start and end colors. The defaults are a
        /// white preview and a white-to-black gradient.
        /// </summary>
        [SerializeField] private Color previewColor = Color.white;
        [SerializeField] private Color startColor = Color.white;
        [SerializeField] private Color endColor = Color.black;

        public Color PreviewColor => previewColor;
        public Color StartColor => startColor;
        public Color EndColor => endColor;
    }
}
