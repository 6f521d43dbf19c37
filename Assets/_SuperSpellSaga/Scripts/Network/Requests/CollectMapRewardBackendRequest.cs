/*
 * Collects the reward on a map slot with a POST to reward/collectmapreward, sending the slot's Id
 * as the body. The condition type comes from the slot's active reward definition, and the
 * resulting Reward also carries a MapSlotId detail taken from the slot definition.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class CollectMapRewardBackendRequest : ASuperSpellBackendRequest<CollectMapRewardBackendRequest>
    {
        public const string PATH = "reward/collectmapreward";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }

        public static IPromise<Reward> SendRequest(MapSlot mapSlot, bool withIndicator)
        {
            var backendGenericData = new BackendGenericValue<string>
            {
                value = mapSlot.Id
            };
            // Read before the request is sent, so the condition type is that of the reward active
            // at call time rather than when the response arrives.
            var mapSlotConditionType = mapSlot.ActiveMapReward.RewardDefinition.ConditionType;

            var handle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(backendGenericData, withIndicator, DefaultExceptionHandler)
                .Then(backendReward =>
                {
                    // By contrast, mapSlot.MapSlotDefinition.Id is read only when the response
                    // arrives and is cast to int for the RewardDetail.
                    var reward = BackendResponseHandler.HandleBackendReward(handle, mapSlotConditionType, backendReward,
                        new RewardDetail(ERewardDetails.MapSlotId, (int) mapSlot.MapSlotDefinition.Id));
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
