/*
 * An object pool configured with delegates. A required factory creates instances, and optional
 * hooks, settable at any time, run through TryInvoke after the base behaviour on get and pool.
 */
using System;
using UnityUtilities.Extensions;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public class DelegatedPool<T> : AObjectPool<T>
    {
        public Action<T> OnBeforeGetDelegate { get; set; }
        public Action<T> OnBeforePoolDelegate { get; set; }
        public Action<T> OnDisposeDelegate { get; set; }

        private readonly Func<T> creationDelegate;



        /// <summary>
        /// A missing factory fails here, at construction, and not at the first Get.
        /// </summary>
        public DelegatedPool(Func<T> creationDelegate, int capacity) : base(capacity)
        {
            if (creationDelegate is null)
            {
                throw new ArgumentNullException(nameof(creationDelegate));
            }
            this.creationDelegate = creationDelegate;
        }



        protected override T CreateInstance()
        {
            return this.creationDelegate();
        }

        protected override void BeforeGet(T instance)
        {
            base.BeforeGet(instance);
            this.OnBeforeGetDelegate?.TryInvoke(instance);
        }

        protected override void BeforePool(T instance)
        {
            base.BeforePool(instance);
            this.OnBeforePoolDelegate?.TryInvoke(instance);
        }

        /// <summary>
        /// The dispose hook runs before the base IDisposable disposal, so it still sees the
        /// instance undisposed.
        /// </summary>
        protected override void DisposeInstance(T instance)
        {
            this.OnDisposeDelegate?.TryInvoke(instance);
            base.DisposeInstance(instance);
        }
    }
}
