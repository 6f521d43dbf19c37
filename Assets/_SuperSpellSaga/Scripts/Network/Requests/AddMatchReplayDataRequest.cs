/*
 * Posts a match's replay to the backend by pairing the match id with the serialized replay and
 * sending the pair through the shared backend request base, with LogExceptionHandler handling any
 * failure.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Replays;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class AddMatchReplayDataRequest : ASuperSpellBackendRequest<AddMatchReplayDataRequest>
    {
        public const string PATH = "match/replay"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        /// <summary>
        /// The replay is serialized to a string and paired with the match id.
        /// </summary>
        public static IPromise SendRequest(MatchData matchData, bool withIndicator = true)
        {
            // The pair order matters to the receiver: valueOne is the match id and valueTwo the
            // serialized replay string.
            var body = new BackendGenericPair<string, string>
            {
                valueOne = matchData.Id,
                valueTwo = MatchReplay.Serialize(matchData.Replay)
            };

            // Callers cannot pass their own exception handler here, so failures are always routed
            // to LogExceptionHandler.
            return SendRequest(body, withIndicator, LogExceptionHandler);
        }

    }
}
