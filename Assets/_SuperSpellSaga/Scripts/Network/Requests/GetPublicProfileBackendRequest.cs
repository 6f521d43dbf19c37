/*
 * Sends a player tag to the backend and builds a PublicPlayerProfile from the reply's score,
 * parsed profile and optional clan. The caller gets a separate promise. It resolves with the built
 * profile, or rejects with an error from the request or from any of the building steps.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    /// <summary>
    /// Fetches another player's public profile, score and clan.
    /// </summary>
    public class GetPublicProfileBackendRequest : ASuperSpellBackendRequest<GetPublicProfileBackendRequest> {
        public static IPromise<PublicPlayerProfile> SendRequest(string userTag, bool withIndicator = true) {
            // The tag is sent in the POST body, wrapped in a BackendGenericValue like the other
            // single-value requests.
            var data = new BackendGenericValue<string>();
            data.value = userTag;
            var returnPromise = new Promise<PublicPlayerProfile>();
            // The request's error handler is LogExceptionHandler, not DefaultExceptionHandler, and
            // the caller still sees the failure through the Catch below.
            SendRequest<BackendPublicProfileResponse>(data, withIndicator, LogExceptionHandler)
            .Then((response) => {
                var playerScore = new PlayerScore(response.score);
                var publicProfile = BackendResponseHandler.HandleBackendPublicProfile(response.publicProfile);
                var playerClanInfo = default(PlayerClanInfo);
                // A clan is attached only when one is present and has a non-empty name. Otherwise
                // playerClanInfo stays null, which stands for a player with no clan.
                if (response.clan != null && !string.IsNullOrEmpty(response.clan.name)) {
                    playerClanInfo = new PlayerClanInfo();
                    // The clan info starts empty and is filled from the backend clan data.
                    playerClanInfo.Update(response.clan);
                }
                var playerProfile = new PublicPlayerProfile(publicProfile, playerScore, playerClanInfo);
                returnPromise.Resolve(playerProfile);
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public override string Path { get { return "social/getpublicprofile"; } }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

    }
}
