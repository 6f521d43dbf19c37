// Stand-in for the game's backend server: the wire encoding of its bodies (JSON, AES-encrypted, Base64-encoded).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SuperSpellSaga.Backend
{
    /// <summary>
    /// A body is UTF-8 JSON, encrypted with AES (CBC, PKCS7) under the key of the connection info
    /// (its UTF-8 bytes cut or padded with zeros to 16 bytes), with a fresh 16 byte IV written in
    /// front of the cipher text, and the whole Base64 encoded as ASCII.
    /// </summary>
    public class BackendCodec
    {
        private const int KEY_LENGTH = 16;
        private const int IV_LENGTH = 16;

        private readonly byte[] key = new byte[KEY_LENGTH];

        public BackendCodec(string aesKey)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(aesKey ?? string.Empty);
            Array.Copy(keyBytes, key, Math.Min(keyBytes.Length, KEY_LENGTH));
        }

        public byte[] Encode(JToken body)
        {
            byte[] json = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            using (Aes aes = CreateAes())
            {
                aes.GenerateIV();
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, IV_LENGTH);
                    using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    {
                        byte[] cipherText = encryptor.TransformFinalBlock(json, 0, json.Length);
                        stream.Write(cipherText, 0, cipherText.Length);
                    }
                    return Encoding.ASCII.GetBytes(Convert.ToBase64String(stream.ToArray()));
                }
            }
        }

        /// <summary>
        /// An empty body reads as null.
        /// </summary>
        public JToken Decode(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            byte[] encrypted = Convert.FromBase64String(Encoding.ASCII.GetString(data));
            if (encrypted.Length < IV_LENGTH)
            {
                throw new CryptographicException("The body is too short to hold an IV.");
            }

            using (Aes aes = CreateAes())
            {
                byte[] iv = new byte[IV_LENGTH];
                Array.Copy(encrypted, iv, IV_LENGTH);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] json = decryptor.TransformFinalBlock(encrypted, IV_LENGTH, encrypted.Length - IV_LENGTH);
                    return JToken.Parse(Encoding.UTF8.GetString(json));
                }
            }
        }

        private Aes CreateAes()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            return aes;
        }
    }
}
