/*
 * Tells the backend the player left a match, with a GET to match/left that has no body. The
 * BackendUser answer is applied through HandleBackendUser with the user-update handle registered
 * before the send. Only after that does the returned promise resolve, and a failed request rejects
 * it.
 */
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class LeftMatchBackendRequest : ASuperSpellBackendRequest<LeftMatchBackendRequest> {
        public static IPromise SendRequest(bool withIndicator) {
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            var returnPromise = new Promise();

            SendRequest<BackendUser>(withIndicator, DefaultExceptionHandler)
            .Then((backendUser) => {
                BackendResponseHandler.HandleBackendUser(userUpdateHandle, backendUser);
                returnPromise.Resolve();
            })
            .Catch(ex => {
                returnPromise.Reject(ex);
            });
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public const string PATH = "match/left";
        public override string Path { get { return PATH; } }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.GET; } }
    }
}
