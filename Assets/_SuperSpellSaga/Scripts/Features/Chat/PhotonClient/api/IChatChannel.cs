/*
 * A chat channel: read its name, connection flag and stored messages, publish a message, and add
 * or remove ChatMessage listeners in pairs.
 */
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl;
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api
{
    public interface IChatChannel
    {
        string Name { get; }
        bool IsConnected { get; }

        IEnumerable<ChatMessage> GetMessages();

        void PublishMessage(object message);
        void AddMessageListener(Action<ChatMessage> listener);
        void RemoveMessageListener(Action<ChatMessage> listener);
    }
}
