/*
 * Leaves the player's clan with a GET to clan/leave that carries no body and expects no typed
 * answer. Errors go to the default exception handler, and the returned promise only signals
 * completion. Nothing in this class updates local clan state.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Models;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class LeaveClanRequest : ASuperSpellBackendRequest<LeaveClanRequest> {
        public static IPromise SendRequest(bool withIndicator) {
            return SendRequest(withIndicator, DefaultExceptionHandler);
        }

        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/leave"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.GET; } }
    }
}
