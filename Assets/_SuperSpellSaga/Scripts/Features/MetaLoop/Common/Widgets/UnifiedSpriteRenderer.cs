/*
 * Implements UnifiedRenderer over a SpriteRenderer on the same object: it forwards the sprite,
 * color and material, and resets the material to the default icon material from
 * SpriteRendererHelper.
 */
using UnityEngine;
using UnityUtilities.UI.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets
{
    [RequireComponent(typeof(SpriteRenderer))]
    [DisallowMultipleComponent]
    public class UnifiedSpriteRenderer : UnifiedRenderer
    {
        private SpriteRenderer _spriteRenderer;
        /// <summary>
        /// Cached on first access; RequireComponent ensures that the lookup finds a SpriteRenderer.
        /// </summary>
        private SpriteRenderer spriteRenderer
        {
            get
            {
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                return _spriteRenderer;
            }
        }
        
        public override Sprite Sprite { get => spriteRenderer.sprite; set => spriteRenderer.sprite = value;}
        
        public override Color Color { get => spriteRenderer.color; set => spriteRenderer.color = value;}

        /// <summary>
        /// Renderer.material gives this renderer its own material instance, unlike sharedMaterial,
        /// which SetDefaultMaterial assigns.
        /// </summary>
        public override Material Material { get => spriteRenderer.material; set => spriteRenderer.material = value; }

        public override void SetDefaultMaterial()
        {
            // Works kind of like in the uGui image component.
            spriteRenderer.sharedMaterial = SpriteRendererHelper.GetDefaultIconMaterial();
        }
    }
}
