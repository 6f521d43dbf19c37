/*
 * Extension methods that use an ISerializer<T> as a byte-array converter. Serialize casts the
 * object to T and writes it into a MemoryStream. Deserialize and DeserializeFromBytes each read
 * one value from the bytes and return it boxed as object or typed as T.
 */
using System.IO;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class ISerializerExtensions
    {
        public static byte[] Serialize<T>(this ISerializer<T> serializer, object data)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            serializer.Serialize(binaryWriter, (T) data);

            return memoryStream.ToArray();
        }

        public static object Deserialize<T>(this ISerializer<T> serializer, byte[] bytes)
        {
            BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytes));

            return serializer.Deserialize(binaryReader);
        }

        public static T DeserializeFromBytes<T>(this ISerializer<T> serializer, byte[] bytes)
        {
            BinaryReader binaryReader = new BinaryReader(new MemoryStream(bytes));

            return serializer.Deserialize(binaryReader);
        }
    }
}
