using Galbezo.Network;

namespace Galbezo.Network.Requests
{
    /// <summary>
    /// What a backend connection needs to know to send a request.
    /// </summary>
    public interface IBackendRequest
    {
        string Path { get; }
        EHttpMethodType MethodType { get; }
        string UserId { get; }
        string DeviceId { get; }

        /// <summary>
        /// Whether the request changes state on the backend; open modifying requests are what
        /// WhenNoOpenRequests waits for.
        /// </summary>
        bool IsModifyingRequest { get; }

        bool OverrideRetryCount { get; }
        int RetryCount { get; }
        bool OverrideRequestTimeout { get; }
        float RequestTimeout { get; }
    }
}
