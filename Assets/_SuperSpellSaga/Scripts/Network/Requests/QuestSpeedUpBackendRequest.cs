/*
 * Pays hard currency to finish a map slot's quest early by posting the slot id and the cost as a
 * pair to quest/speedup. HandleBackendReward turns the BackendRewardResult into a Reward as a
 * QUEST condition. It is tagged with the slot's definition id and uses the user-update handle
 * registered before the send.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class QuestSpeedUpBackendRequest : ASuperSpellBackendRequest<QuestSpeedUpBackendRequest> {
        public static IPromise<Reward> SendRequest(MapSlot mapSlot, int hardCurrencyCost, bool withIndicator = true) {
            var data = new BackendGenericPair<string, int>();
            data.valueOne = mapSlot.Id;
            data.valueTwo = hardCurrencyCost;
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<Reward>();
            SendRequest<BackendRewardResult>(data, withIndicator, DefaultExceptionHandler)
            .Then((backendReward) => {
                // The detail carries the slot definition id cast to int, not the mapSlot.Id string
                // that was sent in the request.
                var reward = BackendResponseHandler.HandleBackendReward(userUpdateHandle,
                    EConditionType.QUEST, backendReward,
                    new RewardDetail(ERewardDetails.MapSlotId, (int)mapSlot.MapSlotDefinition.Id));
                returnPromise.Resolve(reward);
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public const string PATH = "quest/speedup";
        public override string Path {
            get { return PATH; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
