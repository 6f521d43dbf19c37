// Stand-in for RSG C# Promises (RSG.Promises): the enumerable helper the game calls.
using System;
using System.Collections.Generic;

namespace RSG.Promises
{
    public static class EnumerableExt
    {
        public static void Each<T>(this IEnumerable<T> source, Action<T> fn)
        {
            foreach (T item in source)
            {
                fn(item);
            }
        }
    }
}
