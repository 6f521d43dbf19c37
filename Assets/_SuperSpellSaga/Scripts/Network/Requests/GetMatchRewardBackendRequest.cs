/*
 * Claims the reward for a finished online match by posting the match id to reward/match. The
 * BackendMatchReward answer goes, with the given match type, to
 * BackendResponseHandler.HandleBackendMatchReward, and the returned promise resolves with the
 * MatchReward it builds. Request failures reject the returned promise unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetMatchRewardBackendRequest : ASuperSpellBackendRequest<GetMatchRewardBackendRequest> {
        public static IPromise<MatchReward> SendRequest(string matchId, EMatchTypes matchType, bool withIndicator = true) {
            var data = new BackendGenericValue<string>();
            data.value = matchId;
            // Registered before the request goes out and handed back to HandleBackendMatchReward
            // with the answer; a rejected request never passes it on.
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise<MatchReward>();
            SendRequest<BackendMatchReward>(data, withIndicator, DefaultExceptionHandler)
            .Then((backendReward) => {
                var matchRewards = BackendResponseHandler.HandleBackendMatchReward(userUpdateHandle, backendReward, matchType);
                returnPromise.Resolve(matchRewards);
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public override string Path {
            get { return PATH; }
        }

        public const string PATH = "reward/match";
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
