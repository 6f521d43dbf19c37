using System;
using System.Text;
using Galbezo.Network.Encrypter;

namespace Galbezo.Network.Serializer
{
    /// <summary>
    /// Wraps another serializer: its bytes are encrypted and then Base64 encoded (ASCII), and read
    /// back the other way round.
    /// </summary>
    public class Base64Serializer : ISerializer
    {
        private readonly ISerializer serializer;
        private readonly IEncrypter encrypter;

        public Base64Serializer(ISerializer serializer, IEncrypter encrypter)
        {
            this.serializer = serializer;
            this.encrypter = encrypter;
        }

        public byte[] Serialize(object data)
        {
            var encrypted = encrypter.Encrypt(serializer.Serialize(data));
            return Encoding.ASCII.GetBytes(Convert.ToBase64String(encrypted));
        }

        public T Deserialize<T>(byte[] data)
        {
            var encrypted = Convert.FromBase64String(Encoding.ASCII.GetString(data));
            return serializer.Deserialize<T>(encrypter.Decrypt(encrypted));
        }
    }
}
