using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    /// <summary>
    /// A solution to use multiple types of renderers on a single objects.
    /// </summary>
    public abstract class UnifiedRenderer : MonoBehaviour
    {
        /// <summary>
        /// Subclasses map these onto their own renderer component.
        /// </summary>
        public abstract Sprite Sprite { get; set; }
        public abstract Color Color { get; set; }
        public abstract Material Material { get; set; }
        /// <summary>
        /// Set the material to the default shader of the selected renderer type.
        /// </summary>
        public abstract void SetDefaultMaterial();
    }
}
