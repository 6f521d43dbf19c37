/*
 * Holds one channel's local state for PhotonChatClient: its subscription state, the anchors
 * keeping it subscribed, the received message history and the messages waiting to be published.
 * Publishing goes through the owner's callback, which either sends or queues. Received messages
 * are appended to the history and raised to listeners.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.Enums;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl
{
	public class ChatChannel : IChatChannel
	{
		public delegate void PublishDelegate(ChatChannel channel, object message);

		private event Action<ChatMessage> messageEvent;

		public readonly List<object> Anchors;

		public readonly List<ChatMessage> Messages;
		public readonly List<object> QueuedMessages;
		private readonly PublishDelegate publishDelegate;

		public string Name { get; private set; }

		public int MessagesFromHistory { get; set; }

		public EChannelState State { get; set; }

		public bool IsConnected
		{
			// Only Subscribed counts; Subscribing and Unsubscribing do not.
			get { return State == EChannelState.Subscribed; }
		}

		public IEnumerable<ChatMessage> GetMessages()
		{
			return Messages;
		}

		public void PublishMessage(object message)
		{
			publishDelegate(this, message);
		}

		public ChatChannel(string name, PublishDelegate publishDelegate)
		{
			Name = name;
			this.publishDelegate = publishDelegate;
			Anchors = new List<object>();
			Messages = new List<ChatMessage>();
			QueuedMessages = new List<object>();
		}

		public void AddMessageListener(Action<ChatMessage> listener)
		{
			messageEvent += listener;
		}
		
		public void RemoveMessageListener(Action<ChatMessage> listener)
		{
			messageEvent -= listener;
		}

		public void AddMessage(ChatMessage message)
		{
			Messages.Add(message);
			messageEvent?.Invoke(message);
		}

		public void Clear()
		{
			// Clears the received history only; queued outgoing messages are kept.
			Messages.Clear();
		}
	}
}
