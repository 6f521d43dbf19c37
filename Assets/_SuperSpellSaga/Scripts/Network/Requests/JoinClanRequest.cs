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
    /// Joins the clan with the given tag (the token admits to closed clans); the clan the backend
    /// answers with becomes the player's clan.
    /// </summary>
    public class JoinClanRequest : ASuperSpellBackendRequest<JoinClanRequest> {
        public static IPromise<Clan> SendRequest(string clanTag, string token, bool withIndicator) {
            BackendJoinClanData request = new BackendJoinClanData {
                clanTag = clanTag,
                token = token
            };
            return SendRequest<BackendClan>(request, withIndicator, DefaultExceptionHandler)
                .Then(clan => BackendResponseHandler.HandleBackendClan(clan, true, true));
        }

        // COMMUNICATION DETAILS

        public override string Path {
            get { return "clan/join"; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
