using System.IO;

namespace UnityUtilities.Persistence.Serializers.api
{
    /// <summary>
    /// Writes a value to a binary stream and reads it back in the same order.
    /// </summary>
    public interface ISerializer<T>
    {
        void Serialize(BinaryWriter writer, T value);
        T Deserialize(BinaryReader reader);
    }
}
