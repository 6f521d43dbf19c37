/*
 * Reloads the friend list with a GET to social/getfriendlist, marked as non-modifying. The
 * response is handed, with the current user's Friends, to NetworkParser.UpdateFriendList. Then
 * UserUpdatedSignal is dispatched with that user and the returned promise resolves. A failure in
 * the request or in these steps rejects it.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class GetFriendListBackendRequest : ASuperSpellBackendRequest<GetFriendListBackendRequest>
    {
        public const string PATH = "social/getfriendlist";
        public override string Path
        {
            get { return PATH; }
        }

        public override EHttpMethodType MethodType
        {
            get { return EHttpMethodType.GET; }
        }

        public override bool IsModifyingRequest
        {
            get { return false; }
        }

        public static IPromise SendRequest(bool withIndicator)
        {
            var returnPromise = new Promise();
            SendRequest<BackendFriendList>(withIndicator, LogExceptionHandler)
                .Then(backendData =>
                {
                    // The user is taken from the global game state at the moment the response
                    // arrives, not when the request was sent.
                    var user = GlobalContext.GetModel<IGameState>().User;
                    NetworkParser.UpdateFriendList(user.Friends, backendData);
                    GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
                    returnPromise.Resolve();
                })
                .Catch(ex =>
                {
                    returnPromise.Reject(ex);
                });
            return returnPromise;
        }
    }
}
