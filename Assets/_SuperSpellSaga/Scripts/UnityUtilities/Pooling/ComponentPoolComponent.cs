/*
 * Wraps a ComponentPool in a MonoBehaviour so a pool of prefab instances can be set up in the
 * Inspector. Awake builds the pool with this transform as its Parent and pre-fills it when
 * initialSize is positive.
 */
using Assets.GameToolBox.GameUtilities.Pooling.api;
using UnityEngine;

namespace UnityUtilities.Pooling
{
    public class ComponentPoolComponent<T> : MonoBehaviour, IObjectPool<T> where T : Component
    {
        [SerializeField] private T prefab;
        [SerializeField] private int initialSize;
        [SerializeField] private int capacity = 10;

        private ComponentPool<T> pool;

        // ------------------------------------------------------------------
        private void Awake()
        {
            pool = new ComponentPool<T>(prefab, capacity)
            {
                Parent = transform
            };

            if (initialSize > 0)
                pool.FillPool(initialSize);
        }

        // ------------------------------------------------------------------
        public T Get()
        {
            // Get and Pool require Awake to have run, since the pool is created there.
            return pool.Get();
        }

        public void Pool(T instance)
        {
            pool.Pool(instance);
        }
    }
}
