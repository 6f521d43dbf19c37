/*
 * Posts a float damage value wrapped in a BackendGenericValue. The promise is the base request's
 * own, so it settles when the request does. The default exception handler is used, and
 * withIndicator defaults to true.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class UpdateBossDamageBackendRequest : ASuperSpellBackendRequest<UpdateBossDamageBackendRequest>
    {
        public const string PATH = "match/updatebossdamage";
        
        public override string Path => PATH;
        
        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(float damageValue, bool withIndicator = true)
        {
            BackendGenericValue<float> request = new()
            {
                value = damageValue
            };
            return SendRequest(request, withIndicator, DefaultExceptionHandler);
        }
    }
}
