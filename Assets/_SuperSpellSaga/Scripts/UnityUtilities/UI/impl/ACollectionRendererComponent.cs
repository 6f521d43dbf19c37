using System.Collections.Generic;
using UnityEngine;
using UnityUtilities.Pooling;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// Shows a collection with one renderer per item, made from the renderer prefab below this
    /// component's transform. Renderers are pooled and reused when the collection is set again.
    /// </summary>
    public abstract class ACollectionRendererComponent<T> : MonoBehaviour
    {
        private const int POOL_CAPACITY = 10;

        private readonly List<ARendererComponent<T>> renderers = new List<ARendererComponent<T>>();
        private ComponentPool<ARendererComponent<T>> rendererPool;

        /// <summary>
        /// Replaces the shown items with the given ones, in their order.
        /// </summary>
        public void SetCollection(IEnumerable<T> collection)
        {
            if (rendererPool == null)
            {
                rendererPool = new ComponentPool<ARendererComponent<T>>(GetRendererPrefab(), POOL_CAPACITY)
                {
                    Parent = transform
                };
            }

            foreach (var renderer in renderers)
            {
                OnBeforePoolRenderer(renderer);
                rendererPool.Pool(renderer);
            }
            renderers.Clear();

            foreach (var data in collection)
            {
                var renderer = rendererPool.Get();
                renderer.transform.SetParent(transform, false);
                renderer.transform.SetAsLastSibling();
                OnBeforeApplyDataToRenderer(renderer);
                renderer.SetData(data);
                renderers.Add(renderer);
            }
        }

        protected abstract ARendererComponent<T> GetRendererPrefab();

        protected virtual void OnBeforeApplyDataToRenderer(ARendererComponent<T> renderer)
        {
        }

        protected virtual void OnBeforePoolRenderer(ARendererComponent<T> renderer)
        {
        }
    }
}
