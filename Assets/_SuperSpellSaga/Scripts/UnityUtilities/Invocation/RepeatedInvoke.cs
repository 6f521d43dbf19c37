/*
 * Calls the callback repeatedly with a fixed interval between calls, and optionally once right
 * away, when Execute runs as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityUtilities.Extensions;

namespace UnityUtilities.Invocation
{
    public class RepeatedInvoke : ACallbackInvoke
    {
        private readonly int repeatCount;
        private readonly YieldInstruction interval;
        private readonly bool invokeAtStart;

        // ------------------------------------------------------------------
        public RepeatedInvoke(Action callback, int repeatCount, TimeSpan interval, bool invokeAtStart) : base(callback)
        {
            this.repeatCount = repeatCount;
            this.interval = interval.ToYieldInstruction();
            this.invokeAtStart = invokeAtStart;
        }

        // ------------------------------------------------------------------
        public override IEnumerator Execute()
        {
            if (invokeAtStart)
                InvokeCallback();

            // Each pass waits before calling. So repeatCount 3 with invokeAtStart gives four
            // calls: one at once and one after each of three intervals. A count of 0 or less with
            // invokeAtStart off calls nothing.
            for (int i = 0; i < repeatCount; i++)
            {
                yield return interval;
                InvokeCallback();
            }
        }
    }
}
