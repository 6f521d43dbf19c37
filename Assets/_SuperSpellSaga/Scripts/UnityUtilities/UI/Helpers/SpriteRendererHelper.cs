using UnityEngine;

namespace UnityUtilities.UI.Helpers
{
    public static class SpriteRendererHelper
    {
        private static Material defaultIconMaterial;

        /// <summary>
        /// Moves every renderer below the game object (inactive ones too, if asked) to the sorting
        /// layer.
        /// </summary>
        public static void SetSortingLayerInHierarchy(this GameObject gameObject, string sortingLayerName, bool includeInactive)
        {
            foreach (var renderer in gameObject.GetComponentsInChildren<Renderer>(includeInactive))
            {
                renderer.sortingLayerName = sortingLayerName;
            }
        }

        /// <summary>
        /// Moves every renderer below the game object, inactive ones too, to the sorting layer and
        /// sorting order.
        /// </summary>
        public static void SetSortingLayerInHierarchy(this GameObject gameObject, string sortingLayerName, int sortingOrder)
        {
            foreach (var renderer in gameObject.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sortingLayerName = sortingLayerName;
                renderer.sortingOrder = sortingOrder;
            }
        }

        /// <summary>
        /// The shared sprite material for icons.
        /// </summary>
        public static Material GetDefaultIconMaterial()
        {
            if (defaultIconMaterial == null)
            {
                defaultIconMaterial = new Material(Shader.Find("Sprites/Default"));
            }
            return defaultIconMaterial;
        }
    }
}
