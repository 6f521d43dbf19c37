/*
 * Removes a friend by posting the friend's tag to social/removefriend. The friend list from the
 * returned BackendUser is merged into the current user's Friends through
 * NetworkParser.UpdateFriendList. After that, HandleBackendUser applies the rest of the user with
 * the handle registered beforehand. Errors are logged and reject the returned promise.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;
using Galbezo.Network.Requests;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests {
    public class RemoveFriendRequest : ASuperSpellBackendRequest<RemoveFriendRequest> {
        public static IPromise SendRequest(string friendTag, bool withIndicator = true) {
            var data = new BackendGenericValue<string>();
            data.value = friendTag;
            // The User is taken when the request is made, so the later friend list merge goes into
            // this object.
            User user = GlobalContext.GetModel<IGameState>().User;
            var returnPromise = new Promise();
            var userUpdateHandle = BackendResponseHandler.RegisterUserUpdate();
            SendRequest<BackendUser>(data, withIndicator, LogExceptionHandler)
            .Then((backendUser) => {
                NetworkParser.UpdateFriendList(user.Friends, backendUser.friendList);
                BackendResponseHandler.HandleBackendUser(userUpdateHandle, backendUser);
                returnPromise.Resolve();
            })
            .Catch(ex => returnPromise.Reject(ex));
            return returnPromise;
        }

        // COMMUNICATION DETAILS

        public const string PATH = "social/removefriend";
        public override string Path { get { return PATH; } }
        public override EHttpMethodType MethodType { get { return EHttpMethodType.POST; } }
    }
}
