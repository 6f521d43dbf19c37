/*
 * Collects the idle reward with a GET to reward/collectidlereward. It registers a user-update
 * handle first and, when the response arrives, passes that handle with the IDLE_REWARD condition
 * type and the BackendRewardResult to HandleBackendReward.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectIdleRewardBackendRequest : ASuperSpellBackendRequest<CollectIdleRewardBackendRequest>
    {
        public const string PATH = "reward/collectidlereward";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        public static IPromise<Reward> SendRequest(bool withIndicator = true)
        {
            var handle = BackendResponseHandler.RegisterUserUpdate();
            // A separate promise is handed out. It resolves with the converted Reward, and the
            // Catch below rejects it both for request failures and for exceptions thrown inside
            // the Then callback.
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(withIndicator, DefaultExceptionHandler)
                .Then((backendReward) =>
                {
                    var reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.IDLE_REWARD, backendReward);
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
