/*
 * Adapts a serializer for T to CustomPhotonMessage<T>. It writes only the wrapped Message and
 * rewraps it on read, so the bytes match those of T alone.
 */
using System.IO;

using UnityUtilities.Persistence.Serializers.api;

namespace Assets._SuperSpellSaga.Scripts.Components.Common.Configs {
    public class PhotonMessageSerializer<T> : ISerializer<CustomPhotonMessage<T>> {
        private readonly ISerializer<T> serializer;

        public PhotonMessageSerializer(ISerializer<T> serializer) {
            this.serializer = serializer;
        }

        public void Serialize(BinaryWriter writer, CustomPhotonMessage<T> value) {
            serializer.Serialize(writer, value.Message);
        }

        public CustomPhotonMessage<T> Deserialize(BinaryReader reader) {
            return new CustomPhotonMessage<T>(serializer.Deserialize(reader));
        }
    }
}
