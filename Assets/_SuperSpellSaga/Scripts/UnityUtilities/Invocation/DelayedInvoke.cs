/*
 * Calls the callback once after a fixed delay when its Execute enumerator runs as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityUtilities.Extensions;

namespace UnityUtilities.Invocation
{
    public class DelayedInvoke : ACallbackInvoke
    {
        private readonly WaitForSeconds delay;

        // ------------------------------------------------------------------
        public DelayedInvoke(Action callback, TimeSpan delay) : base(callback)
        {
            // The wait instruction is built once here and reused each time Execute runs.
            this.delay = delay.ToYieldInstruction();
        }

        // ------------------------------------------------------------------
        public override IEnumerator Execute()
        {
            yield return delay;
            InvokeCallback();
        }
    }
}
