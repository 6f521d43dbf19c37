/*
 * Posts a new user name and resolves with the string the backend returns alongside the updated
 * user. A user-update handle is registered before sending. On success the returned user is applied
 * through BackendResponseHandler, and then the string resolves the promise. Any failure, including
 * one thrown while applying the user, rejects it.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class SetUserNameBackendRequest : ASuperSpellBackendRequest<SetUserNameBackendRequest>
    {
        public const string PATH = "user/setname";

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;

        public static IPromise<string> SendRequest(string name, bool validate, Action<Exception> exceptionHandler = null)
        {
            // valueTwo carries the inverse of validate, so validate true sends false.
            BackendGenericPair<string, bool> request = new()
            {
                valueOne = name,
                valueTwo = !validate
            };

            UserUpdateHandle updateHandle = BackendResponseHandler.RegisterUserUpdate();
            Promise<string> promise = new();

            if (exceptionHandler == null)
                exceptionHandler = DefaultExceptionHandler;

            SendRequest<BackendGenericPair<BackendUser, string>>(request, validate, exceptionHandler)
                    .Then(response =>
                {
                    BackendResponseHandler.HandleBackendUser(updateHandle, response.valueOne);
                    promise.Resolve(response.valueTwo);
                })
                    .Catch(ex =>
                {
                    promise.Reject(ex);
                });

            return promise;
        }
    }
}
