/*
 * Holds one remote user's local chat state for PhotonChatClient: the friend flag, the last known
 * status, received private messages and messages queued while offline. Sending goes through the
 * owner's callback, which either sends or queues. Received messages and status changes are raised
 * to listeners.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl
{
	public class ChatUser : IChatUser
	{
		public delegate void MessageDelegate(ChatUser target, object message);

		private System.Action<ChatUserStatus> statusEvent;
		private System.Action<ChatMessage> messageEvent;

		private readonly MessageDelegate messageDelegate;

		/// <summary>
		/// Filled by the owner while the client is not ready, then drained and cleared in
		/// OnConnected.
		/// </summary>
		public readonly List<object> MessageQueue;
		public readonly List<ChatMessage> Messages;

		public string Id { get; private set; }

		public ChatUserStatus Status { get; private set; }

		public bool IsFriend { get; set; }

		public ChatUser(string id, MessageDelegate messageDelegate)
		{
			Id = id;
			this.messageDelegate = messageDelegate;
			// The status starts at code -1 with no message, which differs from the 0 that friend
			// removal sets.
			Status = new ChatUserStatus(-1, null);
			MessageQueue = new List<object>();
			Messages = new List<ChatMessage>();
		}

		public IEnumerable<ChatMessage> GetMessages()
		{
			return Messages;
		}
		
		public void AddMessageListener(Action<ChatMessage> listener)
		{
			messageEvent += listener;
		}
		
		public void RemoveMessageListener(Action<ChatMessage> listener)
		{
			messageEvent -= listener;
		}

		public void AddStatusListener(Action<ChatUserStatus> listener)
		{
			statusEvent += listener;
		}
		
		public void RemoveStatusListener(Action<ChatUserStatus> listener)
		{
			statusEvent -= listener;
		}

		public void SendMessage(object message)
		{
			messageDelegate(this, message);
		}

		public void AddMessage(ChatMessage message)
		{
			Messages.Add(message);
			messageEvent?.Invoke(message);
		}

		public void SetStatus(int code, object message)
		{
			// A change is dropped only if both the code and the message are unchanged.
			if (code == Status.Code && Equals(message, Status.Message))
				return;
			// A new status object replaces the old one, so a Status read earlier keeps its values;
			// PhotonChatClient relies on this to pass the old status along.
			Status = new ChatUserStatus(code, message);
			statusEvent?.Invoke(Status);
		}
	}
}
