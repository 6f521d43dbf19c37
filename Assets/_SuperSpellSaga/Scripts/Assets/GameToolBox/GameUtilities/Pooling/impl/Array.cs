/*
 * Builds arrays of one element type. It converts split text or another array element by element,
 * copies a sequence, or joins several arrays, and it shares one zero-length array for empty
 * results.
 */
using System;
using System.Collections.Generic;

namespace Assets.GameToolBox.GameUtilities.Pooling.impl
{
    public static class Array<TElementType>
    {
        public static readonly TElementType[] Empty;

        static Array()
        {
            Empty = new TElementType[0];
        }

        /// <summary>
        /// Empty pieces between adjacent delimiters are kept and passed to the converter. Example:
        /// "1,2,3" with ',' and int.Parse gives [1,2,3].
        /// </summary>
        public static TElementType[] Parse(string data, char delimiter, Func<string, TElementType> converter)
        {
            var split = data.Split(delimiter);
            var array = new TElementType[split.Length];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = converter(split[i]);
            }
            return array;
        }

        public static TElementType[] Convert<T>(T[] data, Func<T, TElementType> converter)
        {
            var array = new TElementType[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                array[i] = converter(data[i]);
            }
            return array;
        }

        /// <summary>
        /// The pooled list only stages the items: ToArray makes a separate array, so the list can
        /// go back to ListPool.
        /// </summary>
        public static TElementType[] FromEnumerable(IEnumerable<TElementType> enumerable)
        {
            var list = ListPool<TElementType>.Get();
            list.AddRange(enumerable);
            var array = list.ToArray();
            ListPool<TElementType>.Pool(list);
            return array;
        }

        /// <summary>
        /// Null or no arrays returns the shared Empty. Otherwise a first pass sums the lengths and
        /// a second copies the elements in order. Example: [1,2] and [3] give length 3 and [1,2,3].
        /// </summary>
        public static TElementType[] Combine(params TElementType[][] arrays)
        {
            if (arrays is null || arrays.Length == 0)
            {
                return Empty;
            }
            else
            {
                int targetLength = 0;
                foreach (var array in arrays)
                {
                    targetLength += array.Length;
                }
                var result = new TElementType[targetLength];
                int i = 0;
                foreach (var array in arrays)
                {
                    foreach (var element in array)
                    {
                        result[i] = element;
                        i++;
                    }
                }
                return result;
            }
        }
    }
}
