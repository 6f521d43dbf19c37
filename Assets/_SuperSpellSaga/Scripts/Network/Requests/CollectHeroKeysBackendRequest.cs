/*
 * Collects hero keys with a GET to shop/collectherokeys and converts the BackendRewardResult into
 * a Reward tagged with the SHOP condition type. A user-update handle is taken before sending and
 * handed to HandleBackendReward in the success callback.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectHeroKeysBackendRequest : ASuperSpellBackendRequest<CollectHeroKeysBackendRequest>
    {
        public const string PATH = "shop/collectherokeys";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        /// <summary>
        /// withIndicator defaults to true. The returned promise rejects if either the request or
        /// HandleBackendReward throws, because both paths fall through to the Catch.
        /// </summary>
        public static IPromise<Reward> SendRequest(bool withIndicator = true)
        {
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(withIndicator, DefaultExceptionHandler)
                .Then((backendReward) =>
                {
                    var reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.SHOP, backendReward);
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
