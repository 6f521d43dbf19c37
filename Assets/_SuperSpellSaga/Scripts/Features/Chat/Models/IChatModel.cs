/*
 * Chat model giving access to the chat client, a friend's online status by tag, and channel
 * subscription tied to an anchor object.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using GameUtilities.Communication.Models.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Models
{
    public interface IChatModel : IModel
    {
        PhotonChatClient      ChatClient { get; }
        FriendOnlineStatusVo  GetOnlineStatus(string tag);
        /// <summary>
        /// Returns the channel; pass the same name and anchor to UnsubscribeFromChannel, and
        /// messagesFromHistory defaults to 0.
        /// </summary>
        IChatChannel          SubscribeToChannel(string channelName, object anchor, int messagesFromHistory = 0);
        void                  UnsubscribeFromChannel(string channelName, object anchor);
    }
}
