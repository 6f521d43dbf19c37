/*
 * Collects the win-count reward with a GET to reward/collectwincountreward. It resolves the
 * returned promise with the Reward built from the BackendRewardResult under the WIN_COUNT_REWARD
 * condition type.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectWinCountRewardBackendRequest : ASuperSpellBackendRequest<CollectWinCountRewardBackendRequest>
    {
        public const string PATH = "reward/collectwincountreward";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        public static IPromise<Reward> SendRequest(bool withIndicator)
        {
            // Taken before sending and kept in the closure so the success callback can hand it to
            // HandleBackendReward.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            // Request failures and exceptions from the Then callback both reach the Catch, which
            // rejects returnPromise.
            SendRequest<BackendRewardResult>(withIndicator, DefaultExceptionHandler)
                .Then((backendReward) =>
                {
                    var reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.WIN_COUNT_REWARD, backendReward);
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
