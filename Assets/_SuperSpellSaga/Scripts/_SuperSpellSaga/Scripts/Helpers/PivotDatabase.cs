/*
 * Global name-to-Transform registry kept in a static dictionary. UseAsPivot registers a transform
 * and unregisters its name on destroy, and GetPivot looks names up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Extensions;

namespace _SuperSpellSaga.Scripts.Helpers
{
    public static class PivotDatabase
    {
        private static Dictionary<string, Transform> pivots = new Dictionary<string, Transform>();

        /// <summary>
        /// A duplicate name overwrites the earlier transform.
        /// </summary>
        public static void RegisterPivot(string name, Transform pivot)
        {
            pivots[name] = pivot;
        }

        public static void UnregisterPivot(string name)
        {
            pivots.Remove(name);
        }

        /// <summary>
        /// Returns null and logs a warning when the name is not registered.
        /// </summary>
        public static Transform GetPivot(string pivotName)
        {
            Transform pivot = null;

            if (!pivots.TryGetValue(pivotName, out pivot))
            {
                Debug.LogWarning("Could not find pivot " + pivotName);
            }

            return pivot;
        }

        public static void UseAsPivot(this Transform transform, string name)
        {
            RegisterPivot(name, transform);

            // Removal is by name only, so it drops whatever transform holds that name when this
            // object is destroyed.
            transform.RequireComponent<UnityUtilities.Common.GameObjectObserver>().OnDestroySignal.AddListener(() =>
            {
                UnregisterPivot(name);
            });
        }
    }
}
