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
    /// Only the endpoint is declared. Callers send the request through the base class helpers.
    /// </summary>
    public class RequestSpellPointsRequest : ASuperSpellBackendRequest<RequestSpellPointsRequest> {

        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/requestspellpoints"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
