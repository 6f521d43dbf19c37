/*
 * Posts a single attribute string wrapped in a BackendGenericValue. It returns the base request's
 * promise and logs failures.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdateUserAttributesBackendRequest : ASuperSpellBackendRequest<UpdateUserAttributesBackendRequest>
    {
        public const string ID = "user/updateflareattributes";

        public override string Path => ID;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        /// <summary>
        /// This request sets IsModifyingRequest to false, while the other requests here do not
        /// override it.
        /// </summary>
        public override bool IsModifyingRequest => false;
        
        public static IPromise SendRequest(string userAttributes, bool withIndicator)
        {
            BackendGenericValue<string> request = new()
            {
                value = userAttributes
            };
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
