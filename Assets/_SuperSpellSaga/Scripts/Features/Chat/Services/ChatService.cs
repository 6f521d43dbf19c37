/*
 * Keeps a Photon Chat connection open for players who have friends, a Facebook link, a clan or a
 * sharing link, and uses it to track friends' online status and to prompt friends to reload their
 * lists. Init waits for the first profile update. That update registers OnUpdate with the timer
 * service, opens the first connection and subscribes to friend additions and removals. OnUpdate
 * reconnects when needed and pumps the chat client, which calls back into the IChatClientListener
 * methods. Friend changes go out as fixed private-message strings, queued while offline and
 * flushed on connect. Every private message received triggers a backend friend-list reload.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Facebook;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Social.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Services;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Services
{
    public class ChatService : IService, IChatClientListener
    {
        /// <summary>
        /// Passed to every chatModel.Init call, both the first connection and each reconnect.
        /// </summary>
        private static readonly ObscuredString chatAppId = "YOUR_PHOTON_CHAT_APP_ID";
        private readonly ChatModel chatModel;
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ChatService));

        /// <summary>
        /// A private message held back while the chat client is not connected and ready;
        /// OnConnected sends these in insertion order, then clears the list.
        /// </summary>
        public class QueuedPrivateMessage
        {
            public readonly string targetUser;
            public readonly string message;

            public QueuedPrivateMessage(string targetUser, string message)
            {
                this.targetUser = targetUser;
                this.message = message;
            }
        }

        private readonly List<QueuedPrivateMessage> queuedPrivateMessages = new List<QueuedPrivateMessage>();

        /// <summary>
        /// Tags of users whose friend-added notification arrived, plus the local player's tag added
        /// on each reconnect in OnUpdate. OnFriendRemoved marks a friend OFFLINE only if it removed
        /// at least one matching entry here.
        /// </summary>
        private readonly List<ObscuredString> handledPollRequestMessages = new List<ObscuredString>();
        /// <summary>
        /// These payloads are sent by SendFriendsChangedNotification and compared, after
        /// decryption, with incoming private messages.
        /// </summary>
        private static ObscuredString friendAddedNotificationMessage = "friendAddedNotification";
        private static ObscuredString friendRemovedNotificationMessage = "friendRemovedNotification";

        public ChatService(ChatModel chatModel)
        {
            this.chatModel = chatModel;
        }

        /// <summary>
        /// Must run before the first UserUpdatedSignal, because that one-shot listener is what
        /// starts the update timer and the first connection.
        /// </summary>
        public void Init()
        {
            GlobalContext.GetSignal<UserUpdatedSignal>()
                .AddListenerOnce(OnFirstProfileUpdate);
            GlobalContext.GetSignal<ChangeClientOnlineStatusSignal>()
                .AddListener(OnClientOnlineStatusChanged);
        }

        /// <summary>
        /// Builds the tag list for the chat client from profile friends plus clan members, skipping
        /// the local player and excluded tags, then dispatches each tag's current status. Only clan
        /// members are checked against tags already in the list. Example: friends A and B, clan
        /// members Self, B and C, and excluded A give B, C.
        /// </summary>
        public void UpdateFriends(params string[] excludedTags)
        {
            User profile = GlobalContext.GetModel<IGameState>()
                .User;

            //Find current friends and update
            List<string> friends = new List<string>();
            foreach (Friend friend in profile.Friends.Value)
            {
                if (Array.IndexOf(excludedTags, friend.Tag) == -1)
                {
                    friends.Add(friend.Tag);
                }
            }

            //Clan Members are also friends of sorts, they can request server poll just like friends
            Assets._SuperSpellSaga.Scripts.Features.Clans.Entities.Clan playerClan = GlobalContext.GetService<ClanService>()
                .GetPlayerClan();
            if (playerClan != null)
            {
                foreach (Assets._SuperSpellSaga.Scripts.Features.Clans.Entities.ClanMember member in playerClan.MemberStorage
                    .GetMembers())
                {
                    if (member.Tag != profile.PlayerTag && Array.IndexOf(excludedTags, member.Tag) == -1)
                    {
                        if (!friends.Contains(member.Tag))
                        {
                            friends.Add(member.Tag);
                        }
                    }
                }
            }

            chatModel.ChatClient.SetFriends(friends);

            foreach (string tag in friends)
            {
                // Statuses come from what the model currently holds, so listeners get them before
                // any fresh status update from the server.
                GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>()
                    .Dispatch(chatModel.GetOnlineStatus(tag));
            }
        }

        private void OnClientOnlineStatusChanged(EPlayerStatus status, string message)
        {
            chatModel.SetClientStatus(status, message);
        }

        /// <summary>
        /// True if any one of the four social features is in use; OnUpdate attempts a connection
        /// only while this holds.
        /// </summary>
        private bool RequiresChatConnection()
        {
            return GlobalContext.GetService<FriendService>()
                   .HasFriends()
                   || GlobalContext.GetService<FriendService>()
                       .IsConnectedToFacebook()
                   || GlobalContext.GetService<ClanService>()
                       .IsClanMember()
                   || GlobalContext.GetService<SharingService>()
                       .HasCreatedSharingLink();
        }

        /// <summary>
        /// On each tick it reconnects when a connection is required, absent and the internet is
        /// reachable. It then calls chatModel.UpdateService in every case so the client keeps
        /// processing.
        /// </summary>
        private void OnUpdate()
        {
            if (RequiresChatConnection() && !chatModel.IsConnected()
                && GlobalContext.GetService<NetworkService>()
                    .InternetReachable(false, false))
            {
                DebugLog("Connect to chat server now");

                User profile = GlobalContext.GetModel<IGameState>()
                    .User;
                // The local player's own tag is added on each reconnect attempt, with no check for
                // an existing entry.
                handledPollRequestMessages.Add(profile.PlayerTag);

                chatModel.Init(chatAppId, GlobalContext.GetModel<IGameState>()
                    .User.FriendObject.Tag, this);
            }

            chatModel.UpdateService();
        }

        /// <summary>
        /// Runs once. It starts the periodic OnUpdate through TimerService, connects at once
        /// instead of waiting for a tick, and starts watching the friend list.
        /// </summary>
        private void OnFirstProfileUpdate(User profile)
        {
            GlobalContext.GetService<TimerService>()
                .AddTimer(OnUpdate, 0.25f, true, 1f);

            chatModel.Init(chatAppId, profile.FriendObject.Tag, this);

            profile.Friends.SubscribeOnAdd(OnFriendAdded);
            profile.Friends.SubscribeOnRemove(OnFriendRemoved);
        }

        /// <summary>
        /// Removes every poll-request entry whose decrypted value matches the friend and sets them
        /// OFFLINE only if one existed. It then re-sends the friend list with this tag excluded, so
        /// it drops out even if the profile or clan still lists it, messages the removed friend and
        /// announces the change.
        /// </summary>
        private void OnFriendRemoved(Friend friend)
        {
            if (handledPollRequestMessages.RemoveAll(x => x.GetDecrypted() == friend.Tag) > 0)
            {
                chatModel.SetFriendStatus(friend.Tag, EPlayerStatus.OFFLINE);
            }

            UpdateFriends(friend.Tag);

            SendFriendsChangedNotification(friend.Tag, friendRemovedNotificationMessage);

            GlobalContext.GetSignal<FriendListChangedSignal>()
                .Dispatch();
        }

        private void UpdateChatState()
        {
            DebugLog("Update chat state");
            UpdateFriends();
        }

        /// <summary>
        /// Refreshes the chat friend list, then messages the new friend so their client can record
        /// the poll request and reload its lists.
        /// </summary>
        private void OnFriendAdded(Friend friend)
        {
            UpdateChatState();
            SendFriendsChangedNotification(friend.Tag, friendAddedNotificationMessage);

            GlobalContext.GetSignal<FriendListChangedSignal>()
                .Dispatch();
        }

        public void DebugReturn(DebugLevel level, string message)
        {
            DebugLog(level + "   " + message);
        }

        private void DebugLog(string s)
        {
            LOGGER.LogDebug(s);
        }

        public void OnDisconnected()
        {
        }

        /// <summary>
        /// Own status and the friend list are published first, then queued notifications are
        /// flushed, then friend lists are reloaded from the backend.
        /// </summary>
        public void OnConnected()
        {
            chatModel.UpdateOnlineStatus();

            UpdateFriends();

            foreach (QueuedPrivateMessage message in queuedPrivateMessages)
            {
                chatModel.SendPrivateMessage(message.targetUser, message.message);
            }
            queuedPrivateMessages.Clear();

            ReloadFriendLists();
        }

        public void OnChatStateChange(ChatState state)
        {
            // Only ConnectedToFrontEnd refreshes the friend list; other states are ignored.
            if (state == ChatState.ConnectedToFrontEnd)
            {
                UpdateChatState();
            }
        }

        /// <summary>
        /// Sends now if the model reports connected and ready, otherwise queues the message for
        /// OnConnected; identical queued messages are not merged.
        /// </summary>
        private void SendFriendsChangedNotification(string friendTag, string message)
        {
            if (chatModel.IsConnectedAndReady())
            {
                chatModel.SendPrivateMessage(friendTag, message);
            }
            else
            {
                queuedPrivateMessages.Add(new QueuedPrivateMessage(friendTag, message));
            }
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
        }

        /// <summary>
        /// Every private message ends in a friend-list reload, whatever it contains. The payload
        /// must be a string or null, because the cast throws on other types. An added notification
        /// records the sender once; a removed notification drops one matching entry.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            DebugLog("OnPrivateMessage: " + sender + " > " + message
                + " in " + channelName);
            bool isFriendAddedNotification = (string) message == friendAddedNotificationMessage.GetDecrypted();
            bool isFriendRemovedNotification = (string) message == friendRemovedNotificationMessage.GetDecrypted();
            if (isFriendAddedNotification && !handledPollRequestMessages.Contains(sender))
            {
                DebugLog("Poll server by user request: " + sender);
                handledPollRequestMessages.Add(sender);
            }
            else if (isFriendRemovedNotification)
            {
                DebugLog("Remove poll server by user request: " + sender);
                handledPollRequestMessages.Remove(sender);
            }

            ReloadFriendLists();
        }

        /// <summary>
        /// Requests the friend list from the backend and signals the Facebook friend list to
        /// reload.
        /// </summary>
        private void ReloadFriendLists()
        {
            DebugLog("Reloading Friend Lists from Server");
            GetFriendListBackendRequest.SendRequest(false);
            GlobalContext.GetSignal<ReloadFacebookFriendsSignal>()
                .Dispatch();
        }

        public void OnSubscribed(string[] channels, bool[] results)
        {
        }

        public void OnUnsubscribed(string[] channels)
        {
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            DebugLog("OnStatusUpdate: " + user + " > " + status + " -- " + message);

            // The server's int is cast to EPlayerStatus as is. The message is forwarded only when
            // gotMessage is true, otherwise null is passed.
            var newStatus = (EPlayerStatus) status;
            chatModel.SetFriendStatus(user, newStatus, gotMessage ? (string) message : null);
        }

        public void OnUserSubscribed(string channel, string user)
        {
        }

        public void OnUserUnsubscribed(string channel, string user)
        {
        }

        public void Disconnect()
        {
            chatModel.Dispose();
        }
    }
}
