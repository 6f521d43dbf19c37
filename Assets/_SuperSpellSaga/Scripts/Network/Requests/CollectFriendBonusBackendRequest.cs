/*
 * Collects the friend bonus with a GET to reward/collectfriendbonus and turns the returned
 * BackendRewardResult into a Reward under the FRIENDBONUS_REWARD condition type. The caller gets
 * its own promise, which resolves with that Reward or rejects with the exception from the request
 * or from the handling step.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectFriendBonusBackendRequest : ASuperSpellBackendRequest<CollectFriendBonusBackendRequest>
    {
        public const string PATH = "reward/collectfriendbonus";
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
            // Registered before the request is sent so that the same handle reaches
            // HandleBackendReward once the response comes back.
            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(withIndicator, DefaultExceptionHandler)
                .Then((backendReward) =>
                {
                    var reward = BackendResponseHandler.HandleBackendReward(handle, EConditionType.FRIENDBONUS_REWARD, backendReward);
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
