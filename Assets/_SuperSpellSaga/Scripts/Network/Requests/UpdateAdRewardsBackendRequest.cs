/*
 * Fetches the user from the ad update endpoint with a GET that has no request body, then applies
 * that user. The user-update handle is taken before sending. The returned promise resolves only
 * after HandleBackendUser has run, and it rejects on request failure or when that call throws.
 * LogExceptionHandler is the handler passed to the base request.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdateAdRewardsBackendRequest : ASuperSpellBackendRequest<UpdateAdRewardsBackendRequest>
    {
        public const string PATH = "user/updateads";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.GET;

        public static IPromise SendRequest(bool withIndicator = true)
        {
            UserUpdateHandle handle = BackendResponseHandler.RegisterUserUpdate();

            Promise returnPromise = new();
            SendRequest<BackendUser>(withIndicator, LogExceptionHandler)
                    .Then(user =>
            {
                BackendResponseHandler.HandleBackendUser(handle, user);
                returnPromise.Resolve();
            })
                    .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }
    }
}
