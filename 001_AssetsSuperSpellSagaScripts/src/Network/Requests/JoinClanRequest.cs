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
    /// Only the endpoint is declared. Requests are sent through the base class helpers by callers
    /// outside this type.
    /// </summary>
    public class JoinClanRequest : ASuperSpellBackendRequest<JoinClanRequest> {
        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/join"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
