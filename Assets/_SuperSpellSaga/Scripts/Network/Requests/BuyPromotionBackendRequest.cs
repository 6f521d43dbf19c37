/*
 * Buys a promotion by id and resolves with the Reward built from the backend reply, handled under
 * the SHOP condition type.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class BuyPromotionBackendRequest : ASuperSpellBackendRequest<BuyPromotionBackendRequest>
    {
        public const string PATH = "event/buypromotion"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<Reward> SendRequest(string promotionId, bool withIndicator)
        {
            var body = new BackendString
            {
                value = promotionId
            };

            // The user-update handle is taken before sending and given to HandleBackendReward with
            // the reply, so these steps must keep this order.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            // Failures dispatch the failed-request signal and also reject the returned promise.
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
