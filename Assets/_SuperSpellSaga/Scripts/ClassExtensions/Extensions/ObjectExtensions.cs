using System;
using GameUtilities.Communication.Registries.impl;
using UnityUtilities.Coroutines.impl;
using UnityUtilities.Invocation;

namespace ClassExtensions.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Calls the action once after the delay (in seconds), run by the coroutine service.
        /// </summary>
        public static void DelayedCall(this object caller, float delay, Action action)
        {
            GlobalContext.GetService<CoroutineService>().StartCoroutine(new DelayedInvoke(action, TimeSpan.FromSeconds(delay)));
        }
    }
}
