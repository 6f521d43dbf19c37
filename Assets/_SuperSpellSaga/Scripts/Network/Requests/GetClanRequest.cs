using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Fetches the clan with the given tag; the member version is the one the client holds. The
    /// player's own clan updates the user's clan, any other comes back as a separate object.
    /// </summary>
    public class GetClanRequest : ASuperSpellBackendRequest<GetClanRequest>
    {
        public static IPromise<Clan> SendRequest(string clanTag, bool isPlayerClan, int memberVersion, bool withIndicator)
        {
            BackendGenericPair<string, int> request = new BackendGenericPair<string, int>(clanTag, memberVersion);
            return SendRequest<BackendClan>(request, withIndicator, DefaultExceptionHandler)
                .Then(clan => BackendResponseHandler.HandleBackendClan(clan, isPlayerClan, false));
        }

        public override string Path
        {
            get { return "clan/get"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }
    }
}
