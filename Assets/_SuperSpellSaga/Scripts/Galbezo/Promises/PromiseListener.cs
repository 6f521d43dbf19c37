using System;
using RSG;

namespace Galbezo.Promises
{
    /// <summary>
    /// Forwards the outcome of a promise to the given callbacks until it is disposed; after that
    /// the outcome is ignored.
    /// </summary>
    public class PromiseListener<T> : IDisposable
    {
        private Action<T> onResolved;
        private Action<Exception> onRejected;

        public PromiseListener(IPromise<T> promise, Action<T> onResolved, Action<Exception> onRejected)
        {
            this.onResolved = onResolved;
            this.onRejected = onRejected;
            promise.Done(OnResolved, OnRejected);
        }

        public void Dispose()
        {
            onResolved = null;
            onRejected = null;
        }

        private void OnResolved(T value)
        {
            if (onResolved != null)
            {
                onResolved(value);
            }
        }

        private void OnRejected(Exception exception)
        {
            if (onRejected != null)
            {
                onRejected(exception);
            }
        }
    }
}
