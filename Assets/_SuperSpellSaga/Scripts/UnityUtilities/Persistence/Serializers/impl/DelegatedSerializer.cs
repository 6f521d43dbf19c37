/*
 * Adapts a pair of delegates to ISerializer<T>, so a serializer can be built from two lambdas. The
 * delegate types are nested so they share T.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace UnityUtilities.Persistence.Serializers.impl
{
    public class DelegatedSerializer<T> : ISerializer<T>
    {
        private readonly SerializeDelegate serializeDelegate;
        private readonly DeserializeDelegate deserializeDelegate;

        // ------------------------------------------------------------------
        public DelegatedSerializer(SerializeDelegate serializeDelegate, DeserializeDelegate deserializeDelegate)
        {
            // The two delegates must agree on the byte layout, since Deserialize reads exactly
            // what Serialize wrote.
            this.serializeDelegate = serializeDelegate;
            this.deserializeDelegate = deserializeDelegate;
        }

        public void Serialize(BinaryWriter writer, T value)
        {
            serializeDelegate(writer, value);
        }

        public T Deserialize(BinaryReader reader)
        {
            return deserializeDelegate(reader);
        }

        // ------------------------------------------------------------------
        public delegate T DeserializeDelegate(BinaryReader reader);
        public delegate void SerializeDelegate(BinaryWriter writer, T value);
    }
}
