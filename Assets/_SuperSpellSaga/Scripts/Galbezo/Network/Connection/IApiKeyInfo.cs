namespace Galbezo.Network.Connection
{
    /// <summary>
    /// The API key sent with every request.
    /// </summary>
    public interface IApiKeyInfo
    {
        string ApiKey { get; }
    }
}
