/*
 * Destroys every child GameObject of a transform, gathering the children into a pooled list first
 * and then destroying them.
 */
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityEngine;

namespace UnityUtilities.Extensions
{
    public static class TransformExtensions
    {
        public static void DestroyChildren(this Transform transform)
        {
            var children = ListPool<Transform>.Get();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                children.Add(child);
            }

            foreach (var child in children)
            {
                // Unity's Object.Destroy defers destruction until after the current update loop,
                // so the children stay in the hierarchy for the rest of this frame.
                Object.Destroy(child.gameObject);
            }
            ListPool<Transform>.Pool(children);
        }
    }
}
