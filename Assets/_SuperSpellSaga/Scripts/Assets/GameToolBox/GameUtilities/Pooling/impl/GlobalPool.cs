/*
 * Gives each element type its own static pool, a SimplePool of capacity 10 by default, that can be
 * swapped or resized.
 */
namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public static class GlobalPool<T> where T : new()
    {
        private static AObjectPool<T> pool;

        static GlobalPool()
        {
            pool = new SimplePool<T>(10);
        }

        /// <summary>
        /// The replaced pool isn't disposed, and the instances it holds stay with it.
        /// </summary>
        public static void OverridePool(AObjectPool<T> objectPool)
        {
            pool = objectPool;
        }

        public static void SetPoolCapacity(int poolSize)
        {
            pool.SetCapacity(poolSize);
        }

        public static T Get()
        {
            return pool.Get();
        }

        public static void Pool(T instance)
        {
            pool.Pool(instance);
        }
    }
}
