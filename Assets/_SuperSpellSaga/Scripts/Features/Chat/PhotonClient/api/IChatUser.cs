/*
 * A chat contact with id, status and friend flag; it exposes its messages, paired add and remove
 * methods for message and status listeners, and a way to send that user a message.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl;
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api
{
    public interface IChatUser
    {
        string Id { get; }
        ChatUserStatus Status { get; }
        bool IsFriend { get; }

        IEnumerable<ChatMessage> GetMessages();

        void AddMessageListener(Action<ChatMessage> listener);
        void RemoveMessageListener(Action<ChatMessage> listener);

        void AddStatusListener(Action<ChatUserStatus> listener);
        void RemoveStatusListener(Action<ChatUserStatus> listener);

        void SendMessage(object message);
    }
}
