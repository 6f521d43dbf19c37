/*
 * Defines an abstract factory that creates and releases cell renderers for arbitrary data, running
 * an optional hook after each creation and before each release. Subclasses supply the prefab
 * lookup and the actual creation and release. A generic subclass casts the object data to T and
 * forwards it to typed overloads. Extension methods wrap typed Action callbacks as the factory's
 * renderer delegates.
 */
namespace Assets.GameToolBox.UnityUtilities.UI.Layout.CellFactories
{
    using System;
    using Renderers;
    using UnityEngine;

    public abstract class DynamicCellFactory : MonoBehaviour
    {
        public delegate void CreationCallback(DynamicCellRenderer renderer);

        public delegate void ReleaseCallback(DynamicCellRenderer renderer);

        /// <summary>
        /// One callback per hook is held: each Set call replaces the previous one, and null clears
        /// it.
        /// </summary>
        private CreationCallback creationCallback;

        private ReleaseCallback releaseCallback;

        public DynamicCellRenderer CreateCell(object data)
        {
            var cellRenderer = CreateRenderer(data);

            // The hook runs after creation, so it can set up the renderer before the caller
            // receives it.
            creationCallback?.Invoke(cellRenderer);

            return cellRenderer;
        }

        public void ReleaseCell(DynamicCellRenderer cell)
        {
            // The hook runs first, so it sees the renderer before ReleaseRenderer takes it back.
            releaseCallback?.Invoke(cell);

            ReleaseRenderer(cell);
        }

        public void SetCreationCallback(CreationCallback callback)
        {
            creationCallback = callback;
        }

        public void SetReleaseCallback(ReleaseCallback callback)
        {
            releaseCallback = callback;
        }

        public abstract DynamicCellRenderer GetCellPrefab(object data);

        protected abstract DynamicCellRenderer CreateRenderer(object data);

        protected abstract void ReleaseRenderer(DynamicCellRenderer renderer);
    }

    public abstract class DynamicCellFactory<T> : DynamicCellFactory
    {
        protected abstract DynamicCellRenderer GetCellPrefab(T data);

        protected abstract DynamicCellRenderer CreateCell(T data);

        public sealed override DynamicCellRenderer GetCellPrefab(object data)
        {
            // Data that is not a T makes the cast throw, so callers must pass items that match the
            // factory's type.
            return GetCellPrefab((T) data);
        }

        protected sealed override DynamicCellRenderer CreateRenderer(object data)
        {
            return CreateCell((T) data);
        }
    }

    public static class DynamicScrollCellFactoryExtensions
    {
        public static void SetCreationCallback<TRenderer>(
            this DynamicCellFactory factory,
            Action<TRenderer> callback)
            where TRenderer : DynamicCellRenderer
        {
            if (callback == null)
            {
                factory.SetCreationCallback(null);

                return;
            }

            // The wrapper casts each renderer to TRenderer, so it throws if the factory produces a
            // different renderer type.
            factory.SetCreationCallback(renderer => callback((TRenderer) renderer));
        }

        public static void SetReleaseCallback<TRenderer>(
            this DynamicCellFactory factory,
            Action<TRenderer> callback)
            where TRenderer : DynamicCellRenderer
        {
            if (callback == null)
            {
                factory.SetReleaseCallback(null);

                return;
            }

            factory.SetReleaseCallback(renderer => callback((TRenderer) renderer));
        }
    }
}
