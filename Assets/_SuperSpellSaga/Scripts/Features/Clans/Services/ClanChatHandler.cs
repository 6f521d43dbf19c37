/*
 * Connects the local player's clan to two chat channels, one for clan log messages with history
 * and one for clan update commands. Incoming traffic is routed into the clan log, the clan update
 * service and signals. Connect subscribes both channels and registers status and private-message
 * listeners on the chat client, and Disconnect undoes each of those steps. IsConnected guards both
 * methods, so a repeated call returns without doing anything, and Dispose simply disconnects. A
 * private kick notice from a higher-ranked clan member makes the player leave the clan locally.
 * Member status changes add or remove battle request entries in the log.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Services;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Log.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Clans.Services
{
    public class ClanChatHandler : IDisposable
    {
        /// <summary>
        /// The kick notice is sent as a plain private message with this text, and receivers compare
        /// the incoming text against it.
        /// </summary>
        public const string PlayerKickedMessage = "kickedFromClan";
        /// <summary>
        /// Number of past messages requested when subscribing to the clan chat channel.
        /// </summary>
        public const int messagesFromHistory = 50;
        
        public bool IsConnected { get; private set; }
        
        private readonly ClanLog log;
        /// <summary>
        /// Both channels are assigned in Connect and set back to null in Disconnect.
        /// </summary>
        private IChatChannel chatChannel;
        private IChatChannel updateChannel;

        public ClanChatHandler(ClanLog log)
        {
            this.log = log;
            IsConnected = false;
        }

        public void Connect()
        {
            if (IsConnected)
            {
                return;
            }
            // Without a clan nothing is joined, and IsConnected stays false so a later call can
            // try again.
            var clan = GlobalContext.GetService<ClanService>().GetPlayerClan();
            if (clan == null)
            {
                return;
            }
            IsConnected = true;
            GlobalContext.GetModel<IChatModel>().ChatClient.AddStatusListener(OnUserStatusChanged);
            GlobalContext.GetModel<IChatModel>().ChatClient.AddPrivateMessageListener(OnPrivateMessageReceived);
            var chatService = GlobalContext.GetModel<IChatModel>();
            // Channel names come from the clan tag: tag "ABC" gives "Clan_ABC" and
            // "ClanUpdate_ABC", so every member of a clan shares them. This handler is passed as
            // the subscriber, matching the unsubscribe calls in Disconnect.
            chatChannel = chatService.SubscribeToChannel("Clan_" + clan.Tag, this, messagesFromHistory);
            chatChannel.AddMessageListener(OnChatMessageReceived);
            updateChannel = chatService.SubscribeToChannel("ClanUpdate_" + clan.Tag, this);
            updateChannel.AddMessageListener(OnUpdateMessageReceived);
            GlobalContext.GetService<ChatService>().UpdateFriends();
        }

        public void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            IsConnected = false;
            GlobalContext.GetModel<IChatModel>().ChatClient.RemoveStatusListener(OnUserStatusChanged);
            GlobalContext.GetModel<IChatModel>().ChatClient.RemovePrivateMessageListener(OnPrivateMessageReceived);
            var chatModel = GlobalContext.GetModel<IChatModel>();
            chatChannel.RemoveMessageListener(OnChatMessageReceived);
            // Unsubscribes by channel name with this handler as subscriber, mirroring the
            // subscription made in Connect.
            chatModel.UnsubscribeFromChannel(chatChannel.Name, this);
            chatChannel = null;
            updateChannel.RemoveMessageListener(OnUpdateMessageReceived);
            chatModel.UnsubscribeFromChannel(updateChannel.Name, this);
            updateChannel = null;
            GlobalContext.GetService<ChatService>().UpdateFriends();
        }
        
        public void Dispose()
        {
            Disconnect();
        }

        public void SendUpdateMessage(IClanUpdate update)
        {
            var updateMessage = new ClanUpdateMessage(update);
            // Receivers skip update messages whose sender is the local player, so this update is
            // not executed again from the channel here.
            updateChannel.PublishMessage(updateMessage);
        }

        public void SendKickMessage(string userTag)
        {
            // Sent privately to the user with this tag, not on a channel; the receiver's
            // OnPrivateMessageReceived decides whether to act on it by comparing ranks.
            GlobalContext.GetModel<IChatModel>().ChatClient.GetUser(userTag).SendMessage(PlayerKickedMessage);
        }

        public void SendMessage(IClanLogMessage message)
        {
            if (IsConnected)
            {
                var user = GlobalContext.GetModel<IGameState>().User;
                var sender = new ClanLogMessageSender(DateTime.UtcNow, user.PlayerTag, user.PlayerName);
                var clanMessage = new ClanLogMessage(sender, message);
                // Stored in the local log and published to the clan channel; when not connected,
                // the message is dropped.
                log.AddMessage(clanMessage);
                chatChannel.PublishMessage(clanMessage);
            }
        }

        private void OnPrivateMessageReceived(IChatUser sender, ChatMessage chatMsg)
        {
            if (sender.Id == GlobalContext.GetModel<IGameState>().User.PlayerTag)
            {
                return;
            }

            // Only a member of the player's clan who outranks the player can have kicked it.
            var clanService = GlobalContext.GetService<ClanService>();
            // If either member lookup returns null, the lifted comparison is false and nothing
            // happens. For example, sender level 2 against player level 1 triggers the kick, while
            // equal levels are ignored.
            if (chatMsg.Message as string == PlayerKickedMessage
                && clanService.GetMemberOfPlayerClan(sender.Id)?.Level > clanService.GetPlayerClanMember()?.Level)
            {
                OnPlayerKicked();
            }
        }

        private void OnPlayerKicked()
        {
            // Disconnecting first removes the listeners and channels before the clan state is
            // cleared.
            Disconnect();
            var user = GlobalContext.GetModel<IGameState>().User;
            var clan = user.Clan;
            user.Clan = null;
            user.Score.ClanTag = String.Empty;
            GlobalContext.GetSignal<KickedFromClanSignal>().Dispatch();
            // Listeners receive the old clan before it is disposed on the next line.
            GlobalContext.GetSignal<ClanLeftSignal>().Dispatch(clan);
            clan?.Dispose();
        }

        private void OnUserStatusChanged(IChatUser user, ChatUserStatus prevStatus)
        {
            ClanMember member = GlobalContext.GetService<ClanService>().GetMemberOfPlayerClan(user.Id);
            if (member != null)
            {
                // The status code is cast directly to EPlayerStatus.
                EPlayerStatus playerStatus = (EPlayerStatus) user.Status.Code;
                member.UpdateStatus(playerStatus, user.Status.Message as string);
                GlobalContext.GetSignal<ClanMemberStatusUpdatedSignal>().Dispatch(member);

                // Entering clan matchmaking adds a battle request entry. Leaving it removes that
                // member's entries, but only if the previous status was matchmaking.
                if (playerStatus == EPlayerStatus.CLAN_MATCHMAKING)
                {
                    var senderData = new ClanLogMessageSender(DateTime.UtcNow, member.Tag, member.Score.Name.Value);
                    var requestData = new BattleRequestClanLogMessage(member);
                    var log = new ClanLogMessage(senderData, requestData);
                    this.log.AddMessage(log);
                }
                else if (prevStatus.Code == (uint)EPlayerStatus.CLAN_MATCHMAKING)
                {
                    // Matches only BattleRequest entries that hold this same ClanMember instance.
                    this.log.RemoveMessages(msg => msg.MessageType == EClanLogTypes.BattleRequest && ((BattleRequestClanLogMessage)msg.Message).ClanMember == member);
                }
            }
        }

        private void OnChatMessageReceived(ChatMessage chatMsg)
        {
            // The cast assumes each payload on the clan channel is a ClanLogMessage; any other
            // type throws InvalidCastException.
            var msg = (ClanLogMessage) chatMsg.Message;
            log.AddMessage(msg);
        }

        private void OnUpdateMessageReceived(ChatMessage msg)
        {
            var updateMsg = (ClanUpdateMessage) msg.Message;

            // Updates sent by the local player are not executed again on receipt.
            if (msg.Sender != GlobalContext.GetModel<IGameState>().User.PlayerTag)
            {
                GlobalContext.GetService<ClanUpdateService>().ExecuteClanUpdate(updateMsg.Update);
            }
        }
    }
}
