/*
 * Loads a leaderboard slice chosen by score. The LeaderboardSettings are wrapped in
 * BackendLeaderboardSettings and posted to social/getplayerlistbyscore. The answer is parsed into
 * PlayerScore entries for settings.Board. Errors go to LogExceptionHandler and reject the returned
 * promise, and the loading indicator is off unless asked for.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetPlayerListByScoreRangeRequest : ASuperSpellBackendRequest<GetPlayerListByScoreRangeRequest> {
        public static IPromise<List<PlayerScore>> SendRequest(LeaderboardSettings settings, bool withIndicator = false) {
            var returnPromise = new Promise<List<PlayerScore>>();
            SendRequest<BackendPlayerScoreList>(new BackendLeaderboardSettings(settings), withIndicator, LogExceptionHandler)
            .Then((unparsedData) => {
                // A null response is replaced by an empty BackendPlayerScoreList, so ParseList
                // still runs and the promise resolves instead of throwing.
                unparsedData = unparsedData ?? new BackendPlayerScoreList();
                returnPromise.Resolve(unparsedData.ParseList(settings.Board));
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS
        public const string PATH = "social/getplayerlistbyscore";
        public override string Path {
            get { return PATH; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

    }
}
