/*
 * Encrypts byte messages with AES, and objects by way of JSON. Encrypt draws a new IV on each call
 * and returns the IV followed by the cipher text. Decrypt splits that layout apart again, so both
 * sides need the same key string and key length. The object methods serialize with Json.NET before
 * Encrypt, and after Decrypt they turn the parsed token tree into dictionaries, arrays and
 * primitives through ToPlainObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Galbezo.Network.Encrypter
{
    /// <summary>
    /// AES in CBC mode with PKCS7 padding. The key is the UTF-8 bytes of the key string, cut or
    /// padded with zeros to the given key length (16 bytes: AES-128). Every message gets a fresh
    /// random 16 byte IV, written in front of the cipher text.
    /// Objects are written as UTF-8 JSON before encryption and read back as plain objects: arrays
    /// become object[], objects Dictionary&lt;string, object&gt;, whole numbers int (long when
    /// too large) and other numbers double.
    /// </summary>
    public class DefaultEncrypter : IEncrypter
    {
        /// <summary>
        /// This is the length of the IV prefix, equal to the 16 byte AES block size.
        /// </summary>
        private const int IV_LENGTH = 16;

        private readonly byte[] key;

        /// <summary>
        /// keyLength must be a size AES accepts (16, 24 or 32), or setting aes.Key in CreateAes
        /// throws. Example: the key "abc" with keyLength 16 gives 3 key bytes followed by 13 zero
        /// bytes, and a 40 byte key string is cut to its first 16 bytes.
        /// </summary>
        public DefaultEncrypter(string key, int keyLength)
        {
            this.key = new byte[keyLength];
            var keyBytes = Encoding.UTF8.GetBytes(key);
            Array.Copy(keyBytes, this.key, System.Math.Min(keyBytes.Length, keyLength));
        }

        public byte[] Encrypt(byte[] data)
        {
            using (var aes = CreateAes())
            {
                // Because every call gets a new IV, encrypting the same data twice gives different
                // output.
                aes.GenerateIV();
                using (var stream = new MemoryStream())
                {
                    // The IV is written unencrypted ahead of the cipher text, so Decrypt can take
                    // it from the first 16 bytes.
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        // PKCS7 always adds padding, rounding up to the next multiple of 16: 20
                        // bytes become 32, 16 bytes become 32 and an empty array becomes 16. The
                        // IV then adds 16 more bytes.
                        var cipherText = encryptor.TransformFinalBlock(data, 0, data.Length);
                        stream.Write(cipherText, 0, cipherText.Length);
                    }
                    return stream.ToArray();
                }
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            // Null or too-short input is refused up front with a CryptographicException instead of
            // failing inside Array.Copy.
            if (data == null || data.Length < IV_LENGTH)
            {
                throw new CryptographicException("The encrypted data is too short to hold an IV.");
            }

            using (var aes = CreateAes())
            {
                var iv = new byte[IV_LENGTH];
                Array.Copy(data, iv, IV_LENGTH);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    // Only the bytes after the IV prefix are decrypted, and the padding is
                    // stripped.
                    return decryptor.TransformFinalBlock(data, IV_LENGTH, data.Length - IV_LENGTH);
                }
            }
        }

        /// <summary>
        /// A byte[] argument binds to the byte[] overload at compile time, so byte arrays passed
        /// directly are never JSON-encoded; a byte array held in an object variable would be.
        /// </summary>
        public byte[] Encrypt(object data)
        {
            return Encrypt(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data)));
        }

        public object DecryptToObject(byte[] data)
        {
            // This is the inverse of the object overload of Encrypt. No type information survives,
            // so an encrypted class instance comes back as a Dictionary of its JSON members.
            var json = Encoding.UTF8.GetString(Decrypt(data));
            return ToPlainObject(JToken.Parse(json));
        }

        /// <summary>
        /// A new Aes instance is built for each call, and the caller's using block disposes it.
        /// </summary>
        private Aes CreateAes()
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = key;
            return aes;
        }

        /// <summary>
        /// Converts the token tree recursively, depth first.
        /// </summary>
        private static object ToPlainObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dictionary[property.Name] = ToPlainObject(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var array = (JArray)token;
                    var values = new object[array.Count];
                    for (var i = 0; i < values.Length; i++)
                    {
                        values[i] = ToPlainObject(array[i]);
                    }
                    return values;
                case JTokenType.Integer:
                    var number = token.Value<long>();
                    // Integers that fit in 32 bits come back as int and larger ones as long: 42
                    // gives int, 3000000000 gives long. Callers must handle both types.
                    if (number >= int.MinValue && number <= int.MaxValue)
                    {
                        return (int)number;
                    }
                    return number;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // Strings and the other remaining token types are returned through their
                    // string conversion.
                    return token.Value<string>();
            }
        }
    }
}
