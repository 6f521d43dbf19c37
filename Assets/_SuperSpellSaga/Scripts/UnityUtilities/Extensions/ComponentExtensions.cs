using UnityEngine;

namespace UnityUtilities.Extensions
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// Returns the component of the given type on the same game object, adding one first if
        /// there is none.
        /// </summary>
        public static T RequireComponent<T>(this Component component) where T : Component
        {
            return component.gameObject.RequireComponent<T>();
        }
    }
}
