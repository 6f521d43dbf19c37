/*
 * Posts a BackendFriend that carries only the profile's Facebook id. Every other field stays at
 * its default, such as 0 for score and false for friendBonusCollected. The promise is the base
 * request's own, failures are logged, and withIndicator defaults to true.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdatePublicProfileBackendRequest : ASuperSpellBackendRequest<UpdatePublicProfileBackendRequest>
    {
        public const string PATH = "social/updatefriend";
        
        public override string Path => PATH;
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(Friend publicProfile, bool withIndicator = true)
        {
            BackendFriend request = new()
            {
                facebookId = publicProfile.FacebookId
            };
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
