/*
 * Writes a sequence as a 4-byte count followed by each element through the element serializer, and
 * reads it back into an array of that length.
 */
using System.Collections.Generic;
using System.IO;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using UnityUtilities.Persistence.Serializers.api;

namespace UnityUtilities.Persistence.Serializers.impl
{
    public class IEnumerableSerializer<T> : ISerializer<IEnumerable<T>>
    {
        private readonly ISerializer<T> serializer;

        // ------------------------------------------------------------------
        public IEnumerableSerializer(ISerializer<T> serializer)
        {
            this.serializer = serializer;
        }

        // ------------------------------------------------------------------
        public void Serialize(BinaryWriter writer, IEnumerable<T> value)
        {
            var list = ListPool<T>.Get();
            // Copying into a pooled list enumerates the source once and gives the count before any
            // element is written, e.g. three items write 3 and then three payloads.
            list.AddRange(value);

            var length = list.Count;
            writer.Write(length);

            foreach (var current in list)
            {
                serializer.Serialize(writer, current);
            }
            
            ListPool<T>.Pool(list);
        }

        public IEnumerable<T> Deserialize(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            // A negative count read from the stream makes this allocation throw.
            T[] list = new T[length];

            for (int i = 0; i < length; i++)
            {
                list[i] = serializer.Deserialize(reader);
            }

            return list;
        }
    }
}
