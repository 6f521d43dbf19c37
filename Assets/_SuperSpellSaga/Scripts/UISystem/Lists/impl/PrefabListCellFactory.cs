/*
 * Supplies list cell renderers from a ComponentPool built on one prefab and parented to the list
 * container. CreateRenderer takes a pooled renderer, runs its OnCreated hook, assigns the data and
 * then calls the optional created callback. ReleaseRenderer runs OnReleased and the optional
 * released callback before returning the renderer to the pool.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.api;
using UnityEngine;
using UnityUtilities.Pooling;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
    public class PrefabListCellFactory<T> : IListCellFactory<T>
    {
        private readonly ComponentPool<ListCellRenderer<T>> rendererPool;
        /// <summary>
        /// Only one callback of each kind is kept; setting a new one replaces the old, and null
        /// turns it off.
        /// </summary>
        private RendererCallback<T> rendererCreatedCallback;
        private RendererCallback<T> rendererReleasedCallback;

        public PrefabListCellFactory (ListCellRenderer<T> rendererPrefab, Transform listContainer, int poolCapacity = 25)
        {
            this.rendererPool = new ComponentPool<ListCellRenderer<T>>(rendererPrefab, poolCapacity)
            {
                Parent = listContainer
            };
        }

        public ListCellRenderer<T> CreateRenderer (T data)
        {
            var renderer = this.rendererPool.Get();
            renderer.OnCreated();
            // Data is set before the created callback runs, so the callback sees a filled cell.
            renderer.SetCellData(data);

            if (this.rendererCreatedCallback != null)
            {
                this.rendererCreatedCallback(renderer);
            }

            return renderer;
        }

        public void ReleaseRenderer (ListCellRenderer<T> renderer)
        {
            renderer.OnReleased();

            if (this.rendererReleasedCallback != null)
            {
                this.rendererReleasedCallback(renderer);
            }

            // Pooling comes last so the released callback can still read the renderer's state.
            this.rendererPool.Pool(renderer);
        }

        public void SetRendererCreatedCallback (RendererCallback<T> callback)
        {
            this.rendererCreatedCallback = callback;
        }

        public void SetRendererReleasedCallback (RendererCallback<T> callback)
        {
            this.rendererReleasedCallback = callback;
        }
    }
}
