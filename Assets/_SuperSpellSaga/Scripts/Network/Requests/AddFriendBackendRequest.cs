/*
 * Sends a friend request by user tag and token, then turns the backend's friend-and-score pair
 * into a Friend. It adds that friend to the local user's list if absent and announces the change.
 * The caller gets its own promise that resolves with the parsed friend or rejects with the
 * request's error.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using Assets._SuperSpellSaga.Scripts.Network.RemoteRequests;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Network;

namespace Assets._SuperSpellSaga.Scripts.Network.Requests
{
    public class AddFriendBackendRequest : ASuperSpellBackendRequest<AddFriendBackendRequest>
    {
        public const string PATH = "social/addfriend"; 

        public override string Path => PATH;

        public override EHttpMethodType MethodType => EHttpMethodType.POST;
        
        public static IPromise<Friend> SendRequest(string targetUserTag, string targetUserToken, bool withIndicator)
        {
            var body = new BackendFriendRequest
            {
                targetUserTag = targetUserTag,
                targetUserToken = targetUserToken
            };

            var returnPromise = new Promise<Friend>();

            // The handler only logs failures; the Catch below still forwards them to the caller's
            // promise.
            SendRequest<BackendGenericPair<BackendFriend, BackendPlayerScore>>(body, withIndicator, LogExceptionHandler)
            .Then(
                backendData =>
                {
                    var user = GlobalContext.GetModel<IGameState>().User;
                    Friend friendData = NetworkParser.ParseBackendFriend(backendData.valueOne, backendData.valueTwo);
                
                    user = GlobalContext.GetModel<IGameState>().User;
                    // The tag check keeps the friend list free of duplicates. When the friend is
                    // already known, nothing is added and no update signal is sent, but the
                    // promise still resolves with the freshly parsed data.
                    if (user.GetFriend(friendData.Tag) == null)
                    {
                        user.Friends.Add(friendData);
                        GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
                    }

                    returnPromise.Resolve(friendData);
                }
            )
            .Catch(
                ex =>
                {
                    returnPromise.Reject(ex);
                }
            );

            return returnPromise;
        }
    }
}
