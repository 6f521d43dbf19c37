/*
 * Fetches one stored match from the backend by its id and turns the raw BackendMatch into a
 * MatchData. The id travels in a BackendGenericValue<string> posted to social/getmatch. The caller
 * gets a separate promise, so a failure while building MatchData can be wrapped in a
 * ParseReplayException, logged and used to reject it. Failures of the request itself reject it
 * unchanged.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Entities;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Entities.impl;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using Galbezo.Scripts.Logger;
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetMatchBackendRequest : ASuperSpellBackendRequest<GetMatchBackendRequest> {
        public static IPromise<MatchData> SendRequest(string matchId, bool withIndicator) {
            var data = new BackendGenericValue<string>();
            data.value = matchId;
            var returnPromise = new Promise<MatchData>();

            SendRequest<BackendMatch>(data, withIndicator, LogExceptionHandler)
            .Then((backendMatch) => {
                // The try lets a MatchData failure be wrapped together with the raw backendMatch
                // and logged before rejecting, rather than reaching the Catch below as a bare
                // exception.
                try {
                    var matchData = new MatchData(backendMatch);
                    returnPromise.Resolve(matchData);
                } catch (Exception ex) {
                    var ex2 = ParseReplayException.Create(backendMatch, ex);
                    LOGGER.LogException("Replay Parsing Exception", ex2);
                    returnPromise.Reject(ex2);
                }
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GetMatchBackendRequest));

        // COMMUNICATION DETAILS

        public override string Path { get { return "social/getmatch"; } }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

    }
}
