using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Models;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    /// <summary>
    /// Asks the clan for spell points for one spell slot of one of the player's heroes.
    /// </summary>
    public class RequestSpellPointsRequest : ASuperSpellBackendRequest<RequestSpellPointsRequest> {
        /// <summary>
        /// A null handler falls back to the default exception handler. The answer is the clan with
        /// the new request, which the player's clan takes.
        /// </summary>
        public static IPromise SendRequest(string heroId, int spellSlotDefinitionId, bool withIndicator, System.Action<System.Exception> exceptionHandler) {
            BackendGenericPair<string, int> request = new BackendGenericPair<string, int>(heroId, spellSlotDefinitionId);
            return SendRequest<BackendClan>(request, withIndicator, exceptionHandler ?? DefaultExceptionHandler)
                .Then(clan =>
                {
                    BackendResponseHandler.HandleBackendClan(clan, true, false);
                    return Promise.Resolved();
                });
        }


        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/requestspellpoints"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
