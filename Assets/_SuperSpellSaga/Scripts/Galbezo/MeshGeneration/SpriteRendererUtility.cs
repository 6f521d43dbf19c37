/*
 * Fetches the material that a newly added SpriteRenderer receives and caches it for later calls.
 */
using UnityEngine;

namespace Galbezo.MeshGeneration
{
    public static class SpriteRendererUtility
    {
        private static Material _defaultMaterial = null;
        
        public static Material defaultMaterial
        {
            get
            {
                // This runs on first use, and again after the cached material has been destroyed,
                // since Unity's == null check then returns true. A temporary object supplies the
                // material and is destroyed at once.
                if (_defaultMaterial == null)
                {
                    GameObject gameObject = new GameObject("Temp");
                    var spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
                    _defaultMaterial = spriteRenderer.sharedMaterial;
                    UnityEngine.Object.DestroyImmediate(gameObject);
                }

                return _defaultMaterial;
            }
        }
    }
}
