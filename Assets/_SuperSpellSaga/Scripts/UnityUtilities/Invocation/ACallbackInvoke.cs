/*
 * Base for coroutine-driven invocations: a subclass's Execute enumerator decides when to call
 * InvokeCallback, which runs the callback given at construction.
 */
using System;
using System.Collections;

namespace UnityUtilities.Invocation
{
    public abstract class ACallbackInvoke : ICallbackInvoke
    {
        private readonly Action callback;

        // ------------------------------------------------------------------
        public abstract IEnumerator Execute();

        protected ACallbackInvoke(Action callback)
        {
            this.callback = callback;
        }

        // ------------------------------------------------------------------
        protected void InvokeCallback()
        {
            // The callback is called without a null check, so it must be set.
            callback();
        }
    }
}
