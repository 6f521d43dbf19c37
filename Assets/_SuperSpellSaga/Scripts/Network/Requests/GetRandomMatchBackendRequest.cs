/*
 * Asks the backend for a random stored match in the given area and turns the BackendMatch into
 * MatchData. The area id is posted as a BackendGenericValue<int> to social/getrandommatch. A
 * failure while building MatchData is wrapped in a ParseReplayException with the raw match, logged
 * and used to reject the returned promise. Request failures reject it unchanged.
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
    public class GetRandomMatchBackendRequest : ASuperSpellBackendRequest<GetRandomMatchBackendRequest> {
        public static IPromise<MatchData> SendRequest(int areaId, bool withIndicator) {
            var data = new BackendGenericValue<int>();
            data.value = areaId;
            var returnPromise = new Promise<MatchData>();
            SendRequest<BackendMatch>(data, withIndicator, LogExceptionHandler)
            .Then((backendMatch) => {
                // The try lets a MatchData failure be wrapped with the raw backendMatch and logged
                // before rejecting, rather than reaching the Catch below as a bare exception.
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

        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(GetRandomMatchBackendRequest));

        // COMMUNICATION DETAILS

        public override string Path { get { return "social/getrandommatch"; } }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

    }
}
