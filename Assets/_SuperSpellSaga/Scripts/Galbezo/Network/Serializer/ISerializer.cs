namespace Galbezo.Network.Serializer
{
    /// <summary>
    /// Turns objects into bytes and back.
    /// </summary>
    public interface ISerializer
    {
        byte[] Serialize(object data);
        T Deserialize<T>(byte[] data);
    }
}
