/*
 * Invokes an Action only when it is not null, so callers need no null check.
 */
using System;

namespace _SuperSpellSaga.Scripts.Helpers.Extensions
{
    public static class ActionExtensions
    {
        public static void TryInvoke(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
