/*
 * The write side of key-value storage on the device, registered as a service. Each typed setter
 * stores a value under a string key, and Delete removes the key.
 */
using GameUtilities.Communication.Services.api;

namespace GameUtilities.Persistence.api
{
    /// <summary>
    /// Stores values on the device by key.
    /// </summary>
    public interface ILocalStorageWriter : IService
    {
        void SetInt(string key, int value);
        void SetFloat(string key, float value);
        void SetBool(string key, bool value);
        void SetString(string key, string value);
        void SetEnum<T>(string key, T value);
        void SetBytes(string key, byte[] bytes);
        void Delete(string key);
    }
}
