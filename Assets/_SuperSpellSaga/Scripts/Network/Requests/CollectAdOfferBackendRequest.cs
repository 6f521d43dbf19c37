/*
 * Collects the reward for an ad offer, identified by its index and definition id sent as a pair.
 * It resolves with the Reward produced under the AD_OFFER condition.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectAdOfferBackendRequest : ASuperSpellBackendRequest<CollectAdOfferBackendRequest>
    {
        public const string PATH = "shop/collectadreward"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<Meta.Rewards.Reward> SendRequest(int adOfferIndex, int definitionId, bool withIndicator)
        {
            var body = new BackendGenericPair<int, int>
            {
                valueOne = adOfferIndex,
                valueTwo = definitionId
            };

            // Registered before the request goes out and paired with the reply in
            // HandleBackendReward; keep that order.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Meta.Rewards.Reward>();
            // Failures dispatch the failed-request signal for this type and reject the returned
            // promise.
            SendRequest<BackendRewardResult>(body, withIndicator, DefaultExceptionHandler)
            .Then(backendReward =>
            {
                var reward = BackendResponseHandler.HandleBackendReward(handle, Meta.Definitions.EConditionType.AD_OFFER, backendReward);
                returnPromise.Resolve(reward);
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });

            return returnPromise;
        }
    }
}
