/*
 * Looks up cloud-saved user data by Google, Game Center and Facebook account ids, sent as a
 * triple. It resolves with a CloudData parsed from the reply.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GetUserByAccountBackendRequest : ASuperSpellBackendRequest<GetUserByAccountBackendRequest>
    {
        public const string PATH = "user/getbyaccount"; 

        public override string Path => PATH;

        /// <summary>
        /// Overrides the base identity with an empty user id; the account ids in the body identify
        /// the user instead.
        /// </summary>
        public override string UserId => "";

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<CloudData> SendRequest(string googleId, string gameCenterId, string facebookId, bool withIndicator = true, Action<Exception> exceptionHandler = null)
        {
            BackendGenericTriple<string, string, string> triple = new BackendGenericTriple<string, string, string>
            {
                valueOne = googleId,
                valueTwo = gameCenterId,
                valueThree = facebookId
            };
            var returnPromise = new Promise<CloudData>();
            // The exception handler defaults to null; whatever it does, the Catch below rejects
            // the returned promise with the error.
            SendRequest<BackendCloudData>(triple, withIndicator, exceptionHandler)
            .Then(response =>
            {
                CloudData data = new CloudData();
                data.Parse(response);
                returnPromise.Resolve(data);
            })
            .Catch(ex =>
            {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        /// <summary>
        /// The retry count is overridden to 0 for this request.
        /// </summary>
        public override bool OverrideRetryCount => true;

        public override int RetryCount => 0;
    }
}
