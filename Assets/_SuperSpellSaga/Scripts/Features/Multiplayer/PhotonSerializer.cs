/*
 * Registers custom types with Photon and hands out their type codes from a counter that starts at
 * 1 and rises by one on each call.
 */
using System.IO;
using ExitGames.Client.Photon;
using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer
{
    public static class PhotonSerializer
    {
        /// <summary>
        /// Codes depend on call order, so every client must register the same types in the same
        /// order; the byte wraps to 0 after 255.
        /// </summary>
        private static byte currentCode = 1;

        /// <summary>
        /// Registers T with Photon under the next free code; its values then travel as the bytes the
        /// serializer writes.
        /// </summary>
        public static void RegisterType<T>(ISerializer<T> serializer)
        {
            PhotonPeer.RegisterType(typeof(T), currentCode++,
                value =>
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Disposing the writer flushes it and closes the stream before ToArray,
                        // which still works on a closed MemoryStream.
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            serializer.Serialize(writer, (T)value);
                        }
                        return stream.ToArray();
                    }
                },
                bytes =>
                {
                    using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
                    {
                        return serializer.Deserialize(reader);
                    }
                });
        }
    }
}
