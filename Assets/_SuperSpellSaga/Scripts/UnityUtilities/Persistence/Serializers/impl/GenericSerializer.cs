using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace UnityUtilities.Persistence.Serializers.impl
{
    /// <summary>
    /// Exposes a serializer for a subtype as a serializer for its base type by casting on the way
    /// in and out.
    /// </summary>
    public class GenericSerializer<TBase, TSpecific> : ISerializer<TBase> where TSpecific : TBase
    {
        private readonly ISerializer<TSpecific> serialier;

        public GenericSerializer(ISerializer<TSpecific> serialier)
        {
            this.serialier = serialier;
        }

        /// <summary>
        /// Implemented explicitly, so it can only be called through an ISerializer&lt;TBase&gt;
        /// reference. A value that is not a TSpecific throws InvalidCastException.
        /// </summary>
        void ISerializer<TBase>.Serialize(BinaryWriter writer, TBase value)
        {
            serialier.Serialize(writer, (TSpecific) value);
        }

        TBase ISerializer<TBase>.Deserialize(BinaryReader reader)
        {
            return (TBase) serialier.Deserialize(reader);
        }
    }
}
