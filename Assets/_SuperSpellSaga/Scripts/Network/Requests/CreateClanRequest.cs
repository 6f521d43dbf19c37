/*
 * Sends a clan name and its settings to the create endpoint and returns the Clan produced by the
 * response handler, marked as the player's own clan.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Data;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    /// <summary>
    /// Creates a clan with the given name and settings; the created clan becomes the player's
    /// clan.
    /// </summary>
    public class CreateClanRequest : ASuperSpellBackendRequest<CreateClanRequest>
    {
        public static IPromise<Clan> SendRequest(string clanName, ClanModificationData modifications, bool withIndicator)
        {
            // modifications must not be null, because ToBackend is called on it directly.
            BackendGenericPair<string, BackendClanModifyData> request =
                new BackendGenericPair<string, BackendClanModifyData>(clanName, modifications.ToBackend());
            // The second true fills the same slot GetClanRequest fills with isPlayerClan; failures
            // go to the default exception handler.
            return SendRequest<BackendClan>(request, withIndicator, DefaultExceptionHandler)
                .Then(clan => BackendResponseHandler.HandleBackendClan(clan, true, true));
        }

        public override string Path
        {
            get { return "clan/create"; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.POST; }
        }
    }
}
