/*
 * Buys a shop package by numeric id. The backend's reward result is passed through the response
 * handler under the SHOP condition, and the promise resolves with the resulting Reward.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class BuyShopPackageBackendRequest : ASuperSpellBackendRequest<BuyShopPackageBackendRequest>
    {
        public const string PATH = "shop/buypackage"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<Reward> SendRequest(int shopPackageId, bool withIndicator)
        {
            var body = new BackendGenericValue<int>
            {
                value = shopPackageId
            };

            // Taken before the request is sent and paired with the reply in HandleBackendReward.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            // DefaultExceptionHandler dispatches the failure signal for this request type; the
            // Catch also rejects the caller's promise with the same error.
            SendRequest<BackendRewardResult>(body, withIndicator, DefaultExceptionHandler)
            .Then(response =>
            {
                var result = BackendResponseHandler.HandleBackendReward(handle, EConditionType.SHOP, response);
                returnPromise.Resolve(result);
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }

    }
}
