/*
 * Posts a list of Facebook ids to the social endpoint and hands back the backend's reply as
 * whatever response type the caller asks for.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class AddFacebookFriendsBackendRequest : ASuperSpellBackendRequest<AddFacebookFriendsBackendRequest>
    {
        public const string PATH = "social/addfacebookfriends"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<TResponse> SendRequest<TResponse>(List<string> facebookIds, bool withIndicator)
        {
            var body = new BackendGenericValue<List<string>>
            {
                value = facebookIds
            };

            // Failures are only logged here, not dispatched as a failed-request signal.
            return SendRequest<TResponse>(body, withIndicator, LogExceptionHandler);
        }
    }
}
