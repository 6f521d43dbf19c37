using GameUtilities.Communication.Services.api;

namespace GameUtilities.Persistence.api
{
    /// <summary>
    /// Reads values stored on the device by key; a missing key gives the default value.
    /// </summary>
    public interface ILocalStorageReader : IService
    {
        bool HasValue(string key);
        int GetInt(string key, int defaultValue);
        float GetFloat(string key, float defaultValue);
        bool GetBool(string key, bool defaultValue);
        string GetString(string key, string defaultValue);
        byte[] GetBytes(string key);
        T GetEnum<T>(string key, T defaultValue);
    }
}
