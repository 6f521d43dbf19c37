/*
 * Converts a finished match into the backend format and posts it as a friend replay, naming both
 * players by tag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class AddFriendMatchReplayDataBackendRequest : ASuperSpellBackendRequest<AddFriendMatchReplayDataBackendRequest>
    {
        public const string PATH = "match/friendReplay"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise SendRequest(MatchData matchData, bool withIndicator)
        {
            BackendMatch match = NetworkParser.ParseMatchData(matchData);
            
            // The match result is sent both inside the match and as its own field. Players must
            // hold at least two entries, or the index access throws before anything is sent.
            var body = new BackendFriendReplay
            {
                match = match,
                matchResult = match.matchResult,
                playerOneTag = matchData.Players[0].PlayerTag,
                playerTwoTag = matchData.Players[1].PlayerTag
            };

            return SendRequest(body, withIndicator, LogExceptionHandler);
        }

    }
}
