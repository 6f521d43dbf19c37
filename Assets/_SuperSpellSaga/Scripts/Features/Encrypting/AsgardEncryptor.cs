/*
 * Packs up to 29 bytes into a 30-byte block, length byte first, pads the rest with random bytes
 * and returns the block as Base64.
 */
using System;
using Assets.GameToolBox.GameUtilities.Encrypting.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Encrypting
{
    public class AsgardEncryptor : IEncryptor<byte[]>
    {
        private const byte length = 29;
        public string Encrypt(IHashExtractor extractor, byte[] value)
        {
            // Longer values are cut to 29 bytes, so the length byte never exceeds 29.
            byte len = (byte)Mathf.Min(value.Length,length);
            
            byte[] hash = new byte[length + 1];
            hash[0] = len;
            Array.Copy(value, 0, hash, 1, len);

            // For a 5-byte value, byte 0 holds 5, bytes 1 to 5 the value, bytes 6 to 29 are
            // random, and the result has 40 characters; values of 29 bytes or more leave nothing
            // to pad.
            for (int i = value.Length + 1; i < hash.Length; ++i)
            {
                hash[i] = (byte)UnityEngine.Random.Range(0, 255);
            }

            return Convert.ToBase64String(hash);
        }
    }
}
