using UnityEngine;

namespace UnityUtilities.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Returns the component of the given type, adding one first if there is none.
        /// </summary>
        public static T RequireComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            if (component == null)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }
    }
}
