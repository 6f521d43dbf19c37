/*
 * Loads the top of one leaderboard for one country by posting both, with the limit, to
 * social/gettopplayerlist. The BackendPlayerScoreList answer is parsed for that board into
 * PlayerScore entries. Request errors go to LogExceptionHandler and reject the returned promise.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class GetTopPlayerListBackendRequest : ASuperSpellBackendRequest<GetTopPlayerListBackendRequest> {
        public static IPromise<List<PlayerScore>> SendRequest(string board, string country, int limit, bool withIndicator) {
            var data = new BackendGenericValue<List<string>>();
            // The three arguments go as one list of strings in this order, so the limit is sent as
            // text, e.g. 50 becomes "50".
            data.value = new List<string> { board, country, limit.ToString() };
            var returnPromise = new Promise<List<PlayerScore>>();
            SendRequest<BackendPlayerScoreList>(data, withIndicator, LogExceptionHandler)
            .Then((unparsedData) => {
                var scoreList = unparsedData.ParseList(board);
                returnPromise.Resolve(scoreList);
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public const string PATH = "social/gettopplayerlist";
        public override string Path {
            get { return PATH; }
        }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }

    }
}
