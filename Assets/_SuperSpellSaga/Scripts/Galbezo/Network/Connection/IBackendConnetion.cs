using Galbezo.Network.Requests;
using GameUtilities.Communication.Services.api;
using RSG;

namespace Galbezo.Network.Connection
{
    /// <summary>
    /// Sends backend requests and keeps track of the ones still open.
    /// </summary>
    public interface IBackendConnetion : IService
    {
        /// <summary>
        /// Sends the request with the given body (null for none) and resolves with the reply
        /// read as TResponse.
        /// </summary>
        IPromise<TResponse> Send<TResponse>(IBackendRequest request, object body);

        /// <summary>
        /// Resolves once no modifying request is open any more (at once if none is).
        /// </summary>
        IPromise WhenNoOpenRequests();
    }
}
