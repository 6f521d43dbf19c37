/*
 * Keeps reusable instances in a FIFO queue up to Capacity and creates new ones through the
 * subclass when the queue is empty. Get and Pool call the BeforeGet and BeforePool hooks as
 * instances leave and enter the queue. An instance pooled while the queue is full, or removed when
 * the capacity shrinks, is passed to DisposeInstance, which disposes it if it is IDisposable.
 */
using System;
using System.Collections.Generic;
using Assets.GameToolBox.GameUtilities.Pooling.api;
using Galbezo.Scripts.Logger;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public abstract class AObjectPool<TObjectType> : IObjectPool<TObjectType>, IDisposable
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(AObjectPool<TObjectType>));

        private readonly Queue<TObjectType> pool;
        /// <summary>
        /// This is decided once from the declared element type. In a pool of a base type that isn't
        /// IPoolable, a subtype instance that implements IPoolable gets no BeforePool call.
        /// </summary>
        private readonly bool isPoolable;

        public int Capacity { get; private set; }
        public int PooledCount { get { return this.pool.Count; } }
        public bool HasPoolCapacity { get { return this.PooledCount < this.Capacity; } }



        protected AObjectPool(int capacity)
        {
            this.Capacity = capacity;
            this.pool = new Queue<TObjectType>(capacity);
            this.isPoolable = typeof(IPoolable).IsAssignableFrom(typeof(TObjectType));
        }



        /// <summary>
        /// Only instances still in the queue are disposed; instances already handed out by Get are
        /// left alone.
        /// </summary>
        public void Dispose()
        {
            foreach (var instance in this.pool)
            {
                this.DisposeInstance(instance);
            }

            pool.Clear();
        }

        public void FillPool()
        {
            this.FillPool(this.Capacity);
        }

        /// <summary>
        /// Raises Capacity if needed, then creates just enough instances to bring the pooled count
        /// up to the amount, each sent through Pool. Example: with capacity 10 and 3 pooled,
        /// FillPool(5) creates 2, and FillPool(12) sets capacity 12 and creates 9.
        /// </summary>
        public void FillPool(int instanceAmount)
        {
            if (instanceAmount > this.Capacity)
            {
                this.SetCapacity(instanceAmount);
            }

            var diff = Math.Max(0, instanceAmount - this.PooledCount);
            for (int i = 0; i < diff; i++)
            {
                Pool(this.CreateInstance());
            }
        }

        public TObjectType Get()
        {
            TObjectType instance;

            // The instance pooled longest ago is handed out first; an empty pool creates a new
            // one.
            if (this.pool.Count > 0)
            {
                instance = pool.Dequeue();
            }
            else
            {
                instance = this.CreateInstance();
            }

            // A null instance makes the pool drop every stored instance without disposing it, then
            // retry.
            if(instance == null)
            {
                LOGGER.LogError("Instance is null! ObjectType: {0}", typeof(TObjectType));
                LOGGER.LogWarning("Being a good Poolboy! Cleaning Pool!");
                this.Clear();
                return this.Get();
            }

            this.BeforeGet(instance);
            return instance;
        }

        public void Pool(TObjectType instance)
        {
            if(!this.IsValidInstance(instance))
            {
                LOGGER.LogWarning("The instance to pool is invalid!");
                return;
            }

            if(this.pool.Contains(instance))
            {
                LOGGER.LogWarning("The instance is already pooled!");
                return;
            }

            // This runs before the capacity check, so an instance that is about to be disposed
            // still gets its BeforePool hook.
            this.BeforePool(instance);

            if (this.HasPoolCapacity)
            {
                this.pool.Enqueue(instance);
            }
            else
            {
                this.DisposeInstance(instance);
            }
        }
        public void Pool(IEnumerable<TObjectType> instances)
        {
            foreach (var instance in instances)
            {
                this.Pool(instance);
            }
        }

        /// <summary>
        /// Drops the stored references without calling DisposeInstance.
        /// </summary>
        public void Clear()
        {
            this.pool.Clear();
        }

        /// <summary>
        /// Shrinking disposes the oldest pooled instances until the count fits; growing only raises
        /// the limit. Example: with 8 pooled, SetCapacity(5) disposes 3.
        /// </summary>
        public void SetCapacity(int capacity)
        {
            if (capacity < this.Capacity)
            {
                while (this.pool.Count > capacity)
                {
                    var element = this.pool.Dequeue();
                    this.DisposeInstance(element);
                }
            }

            this.Capacity = capacity;
        }



        protected virtual void DisposeInstance(TObjectType instance)
        {
            if (instance is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        protected virtual void BeforeGet(TObjectType instance)
        {
        }

        protected virtual void BeforePool(TObjectType instance)
        {
            if(this.isPoolable)
            {
                ((IPoolable)(object)instance).BeforePool();
            }
        }

        /// <summary>
        /// By default null is invalid, and Pool ignores invalid instances with a warning.
        /// </summary>
        protected virtual bool IsValidInstance(TObjectType instance)
        {
            return instance != null;
        }

        protected abstract TObjectType CreateInstance();
    }
}
