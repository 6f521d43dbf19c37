namespace Galbezo.Network.Encrypter
{
    /// <summary>
    /// Encrypts bytes, or whole objects, and decrypts them again.
    /// </summary>
    public interface IEncrypter
    {
        byte[] Encrypt(byte[] data);
        byte[] Decrypt(byte[] data);
        byte[] Encrypt(object data);
        object DecryptToObject(byte[] data);
    }
}
