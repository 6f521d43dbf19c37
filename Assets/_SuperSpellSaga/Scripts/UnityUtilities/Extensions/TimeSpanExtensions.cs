using System;
using UnityEngine;

namespace UnityUtilities.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// A wait for the length of the time span, in scaled game time.
        /// </summary>
        public static WaitForSeconds ToYieldInstruction(this TimeSpan timeSpan)
        {
            return new WaitForSeconds((float)timeSpan.TotalSeconds);
        }
    }
}
