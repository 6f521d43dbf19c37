/*
 * Posts the id of the selected hero wrapped in a BackendString. Failures go to LogExceptionHandler
 * instead of the default handler. The returned promise is the base request's own, and no user
 * update is applied.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class SetSelectedHeroBackendRequest : ASuperSpellBackendRequest<SetSelectedHeroBackendRequest>
    {
        public const string PATH = "user/sethero";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(string heroId, bool withIndicator)
        {
            BackendString request = new()
            {
                value = heroId
            };
            return SendRequest(request, withIndicator, LogExceptionHandler);
        }
    }
}
