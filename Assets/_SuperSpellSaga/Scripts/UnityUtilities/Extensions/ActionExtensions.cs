using System;

namespace UnityUtilities.Extensions
{
    /// <summary>
    /// Calls an action only when it is set, so unset callbacks and events without subscribers are
    /// ignored.
    /// </summary>
    public static class ActionExtensions
    {
        public static void TryInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        public static void TryInvoke<T>(this Action<T> action, T value)
        {
            if (action != null)
            {
                action(value);
            }
        }

        public static void TryInvoke<T1, T2>(this Action<T1, T2> action, T1 value1, T2 value2)
        {
            if (action != null)
            {
                action(value1, value2);
            }
        }
    }
}
