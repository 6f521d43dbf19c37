/*
 * Wraps a Photon ChatClient as its only listener and adds anchor-counted channel subscriptions,
 * offline queues for channel and private messages, and a local friend list. Channel and user
 * entries are created on first use and never removed. A channel stays subscribed while at least
 * one anchor holds it, and subscribe or unsubscribe requests are only sent when connected to the
 * front end. OnConnected replays friends, subscriptions and queued private messages, and
 * OnSubscribed flushes queued channel messages. Each Photon callback updates this local state
 * first and is then forwarded to every registered IChatClientListener.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient
{
	public class PhotonChatClient : IChatClientListener
	{
		public delegate void StatusEventDelegate(IChatUser user, ChatUserStatus prevStatus);

		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(PhotonChatClient));

		private readonly ChatClient client;
		/// <summary>
		/// These listeners are the forwarding targets for every Photon callback; AddChatListener
		/// refuses duplicates.
		/// </summary>
		private readonly List<IChatClientListener> clientListeners;

		/// <summary>
		/// Keyed by channel name; entries persist across disconnects so they can be resubscribed.
		/// </summary>
		private readonly Dictionary<string, ChatChannel> channels;
		/// <summary>
		/// Keyed by user id; this holds friends, former friends and anyone who sent or received a
		/// private message.
		/// </summary>
		private readonly Dictionary<string, ChatUser> users;

		private event Action<IChatUser, ChatMessage> privateMessageEvent;
		private event StatusEventDelegate userStatusEvent;

		public PhotonChatClient()
		{
			// Passing this registers the wrapper as the underlying client's listener, so the
			// callbacks in the region below arrive here.
			client = new ChatClient(this);
			channels = new Dictionary<string, ChatChannel>();
			users = new Dictionary<string, ChatUser>();
			clientListeners = new List<IChatClientListener>();
		}

		public ChatState State => client.State;

		public bool IsConnected()
		{
			// Connecting and the other intermediate states count as connected; IsConnectedAndReady
			// is stricter.
			return client.State != ChatState.Disconnected && client.State != ChatState.Uninitialized;
		}

		public void Connect(string appId, string version, string region, string userId)
		{
			// A repeat call while connecting or connected is ignored.
			if (IsConnected())
				return;

			LOGGER.LogInfo("Connecting");
			client.ChatRegion = region;
			client.Connect(appId, version, new AuthenticationValues(userId));
		}

		public void Disconnect()
		{
			LOGGER.LogInfo("Disconnecting");
			client.Disconnect();
		}

		public IChatUser GetUser(string id)
		{
			return GetOrAddUser(id);
		}

		public IChatChannel SubscribeToChannel(string channelName, object anchor, int messagesFromHistory = 0)
		{
			if (string.IsNullOrEmpty(channelName)) throw new ArgumentException("Invalid ChannelName!");

			var channel = GetOrAddChannel(channelName);
			// The history count only grows: anchors asking for 10 and then 5 leave 10, and the
			// value is used by the next subscribe request.
			channel.MessagesFromHistory = Mathf.Max(channel.MessagesFromHistory, messagesFromHistory);

			// Anchors work as a reference count, and the same anchor added twice counts once.
			if (!channel.Anchors.Contains(anchor))
				channel.Anchors.Add(anchor);

			// A request goes out only when the client is ready and the channel is Unsubscribed;
			// otherwise OnConnected or OnUnsubscribed subscribes it later.
			SubscribeToChannel(channelName);
			return channel;
		}

		public void UnSubscribeFromChannel(string channelName, object anchor)
		{
			if (string.IsNullOrEmpty(channelName)) throw new ArgumentException("Invalid ChannelName!");

			// An unknown name creates an empty channel entry.
			var channel = GetOrAddChannel(channelName);
			channel.Anchors.Remove(anchor);
			// The server unsubscribe is sent only when the last anchor leaves and the channel is
			// Subscribed; a channel still subscribing is released in OnSubscribed.
			if (channel.Anchors.Count == 0)
				UnSubscribeFromChannel(channelName);
		}


		public void AddChatListener(IChatClientListener listener)
		{
			if (clientListeners.Contains(listener))
				return;
			clientListeners.Add(listener);
		}

		public void RemoveChatListener(IChatClientListener listener)
		{
			clientListeners.Remove(listener);
		}
		
		public void AddPrivateMessageListener(Action<IChatUser, ChatMessage> listener)
		{
			privateMessageEvent += listener;
		}
		
		public void RemovePrivateMessageListener(Action<IChatUser, ChatMessage> listener)
		{
			privateMessageEvent -= listener;
		}
		
		public void AddStatusListener(StatusEventDelegate listener)
		{
			userStatusEvent += listener;
		}
		
		public void RemoveStatusListener(StatusEventDelegate listener)
		{
			userStatusEvent -= listener;
		}

		public void SetUserStatus(int status, object message = null)
		{
			client.SetOnlineStatus(status, message);
		}

		public void SetFriends(List<string> friends)
		{
			foreach (var id in friends)
			{
				GetOrAddUser(id);
			}

			// Every known user missing from the list loses friend status, so the list replaces the
			// whole friend set.
			foreach (var user in users.Values)
			{
				user.IsFriend = friends.Contains(user.Id);
			}

			// When the client is not ready, the friend set is sent later from OnConnected.
			if (IsConnectedAndReady())
				UpdateFriends();
		}

		public void AddFriends(IEnumerable<string> friends)
		{
			foreach (var id in friends)
			{
				var user = GetOrAddUser(id);
				user.IsFriend = true;
			}

			if (IsConnectedAndReady())
				UpdateFriends();
		}

		public void RemoveFriends(IEnumerable<string> friends)
		{
			foreach (var id in friends)
			{
				var user = GetOrAddUser(id);
				user.IsFriend = false;
				// Status code 0, with no message, is set on removal.
				user.SetStatus(0, null);
			}

			if (IsConnectedAndReady())
				UpdateFriends();
		}

		private void SubscribeToChannel(params string[] channels)
		{
			if (!IsConnectedAndReady() || channels.Length ==0)
				return;

			foreach (var channelName in channels)
			{
				var channel = GetOrAddChannel(channelName);
				// Channels that are subscribing, subscribed or unsubscribing are skipped, so each
				// channel has at most one request in flight.
				if (channel.State != EChannelState.Unsubscribed)
					continue;
				channel.State = EChannelState.Subscribing;
				LOGGER.LogInfo("Subscribing to: {0}", channelName);
				client.Subscribe(new string[] { channelName }, channel.MessagesFromHistory);
			}
		}

		private void UnSubscribeFromChannel(params string[] channels)
		{
			if (!IsConnectedAndReady())
				return;

			var targetChannels = new List<string>();
			foreach (var channelName in channels)
			{
				var channel = GetOrAddChannel(channelName);
				if (channel.State != EChannelState.Subscribed)
					continue;
				channel.State = EChannelState.Unsubscribing;
				targetChannels.Add(channelName);
			}

			if (targetChannels.Count <= 0)
				return;

			LOGGER.LogInfo("Unsubscribing from: {0}", (StringAction)(() => string.Join(", ", targetChannels)));
			client.Unsubscribe(targetChannels.ToArray());
		}

		private void UpdateFriends()
		{
			// The full local list is sent each time: non-friends are removed on the server before
			// friends are added.
			var addFriends = new List<string>();
			var removeFriends = new List<string>();
			foreach (var chatUser in users.Values)
			{
				if (chatUser.IsFriend)
					addFriends.Add(chatUser.Id);
				else
					removeFriends.Add(chatUser.Id);
			}

			if (removeFriends.Count > 0)
				client.RemoveFriends(removeFriends.ToArray());

			if (addFriends.Count > 0)
				client.AddFriends(addFriends.ToArray());
		}

		public bool IsConnectedAndReady()
		{
			// Only ConnectedToFrontEnd counts as ready for requests.
			return client.State == ChatState.ConnectedToFrontEnd;
		}

		public void Update()
		{
			// Service pumps Photon's network traffic and runs the callbacks below on the calling
			// thread.
			client.Service();
		}

		private ChatChannel GetOrAddChannel(string name)
		{
			if (!channels.TryGetValue(name, out var channel))
			{
				channel = new ChatChannel(name, OnPublishMessage);
				channels.Add(name, channel);
			}

			return channel;
		}

		private ChatUser GetOrAddUser(string id)
		{
			if (!users.TryGetValue(id, out var user))
			{
				user = new ChatUser(id, OnSendPrivateMessage);
				users.Add(id, user);
			}

			return user;
		}

		/// <summary>
		/// When ready and subscribed, the message is sent at once. Otherwise it is queued, and if
		/// the client is ready a subscribe is requested so that OnSubscribed can flush the queue.
		/// </summary>
		private void OnPublishMessage(ChatChannel channel, object message)
		{
			if (IsConnectedAndReady())
			{
				if (channel.State == EChannelState.Subscribed)
				{
					client.PublishMessage(channel.Name, message);
				}
				else
				{
					channel.QueuedMessages.Add(message);
					SubscribeToChannel(channel.Name);
				}
			}
			else
				channel.QueuedMessages.Add(message);
		}

		private void OnSendPrivateMessage(ChatUser target, object message)
		{
			if (IsConnectedAndReady())
			{
				client.SendPrivateMessage(target.Id, message, true);
			}
			else
				target.MessageQueue.Add(message);
		}

		#region IChatClientListener

		public void DebugReturn(DebugLevel level, string message)
		{
			foreach (var listener in clientListeners)
			{
				listener.DebugReturn(level, message);
			}
		}

		public void OnDisconnected()
		{
			LOGGER.LogInfo("Disconnected");
			// Every channel goes back to Unsubscribed so that OnConnected can resubscribe the
			// anchored ones; the queued messages are kept.
			foreach (var chatChannel in channels.Values)
			{
				chatChannel.State = EChannelState.Unsubscribed;
			}

			foreach (var listener in clientListeners)
			{
				listener.OnDisconnected();
			}
		}

		public void OnConnected()
		{
			LOGGER.LogInfo("Connected");
			// The friend list is sent first, so status updates can follow.
			UpdateFriends();

			var subscribe = new List<string>();
			// Only channels that still have anchors are resubscribed.
			foreach (var pair in channels)
			{
				if (pair.Value.Anchors.Count > 0)
					subscribe.Add(pair.Key);
			}

			if (subscribe.Count > 0)
				SubscribeToChannel(subscribe.ToArray());

			foreach (var user in users.Values)
			{
				if (user.MessageQueue.Count <= 0)
					continue;
				foreach (var message in user.MessageQueue)
				{
					client.SendPrivateMessage(user.Id, message, true);
				}

				// Queued private messages are sent in the order they were queued and then cleared.
				user.MessageQueue.Clear();
			}

			foreach (var listener in clientListeners)
			{
				listener.OnConnected();
			}
		}

		public void OnChatStateChange(ChatState state)
		{
			foreach (var listener in clientListeners)
			{
				listener.OnChatStateChange(state);
			}
		}

		public void OnGetMessages(string channelName, string[] senders, object[] messages)
		{
			var channel = GetOrAddChannel(channelName);
			// Senders and messages are parallel arrays; each pair becomes a ChatMessage appended
			// to the channel, which raises the channel's message event.
			for (var i = 0; i < senders.Length; i++)
			{
				var chatMsg = new ChatMessage(channelName, senders[i], messages[i]);
				channel.AddMessage(chatMsg);
			}

			foreach (var listener in clientListeners)
			{
				listener.OnGetMessages(channelName, senders, messages);
			}
		}

		public void OnPrivateMessage(string sender, object message, string channelName)
		{
			var user = GetOrAddUser(sender);
			var chatMsg = new ChatMessage(channelName, sender, message);
			user.AddMessage(chatMsg);

			privateMessageEvent?.Invoke(user, chatMsg);

			foreach (var listener in clientListeners)
			{
				listener.OnPrivateMessage(sender, message, channelName);
			}
		}

		public void OnSubscribed(string[] channels, bool[] results)
		{
			LOGGER.LogInfo("Subscribed to: {0}", (StringAction)(() => string.Join(", ", channels)));
			for (var i = 0; i < channels.Length; i++)
			{
				var channelName = channels[i];
				var channel = GetOrAddChannel(channelName);
				// A failed subscription goes back to Unsubscribed and keeps its queued messages.
				channel.State = results[i] ? EChannelState.Subscribed : EChannelState.Unsubscribed;

				if (channel.State == EChannelState.Subscribed)
				{
					if (channel.QueuedMessages.Count > 0)
					{
						foreach (var message in channel.QueuedMessages)
						{
							client.PublishMessage(channelName, message);
						}

						channel.QueuedMessages.Clear();
					}
				}

				// If every anchor left while subscribing, the channel is released here, after the
				// flush, so the queued messages still go out.
				if (channel.Anchors.Count == 0)
				{
					LOGGER.LogInfo("Unsubscribed from channel {0} while subscribing.", channel.Name);
					UnSubscribeFromChannel(channel.Name);
				}
			}

			foreach (var listener in clientListeners)
			{
				listener.OnSubscribed(channels, results);
			}
		}

		public void OnUnsubscribed(string[] channels)
		{
			LOGGER.LogInfo("Unsubscribed from: {0}", (StringAction)(()=>string.Join(", ", channels)));
			for (var i = 0; i < channels.Length; i++)
			{
				var channel = GetOrAddChannel(channels[i]);
				channel.State = EChannelState.Unsubscribed;
				// An anchor that arrived during the unsubscribe triggers a fresh subscribe.
				if (channel.Anchors.Count > 0)
				{
					LOGGER.LogInfo("Subscribed to channel {0} while unsubscribing.", channel.Name);
					SubscribeToChannel(channel.Name);
				}
			}

			foreach (var listener in clientListeners)
			{
				listener.OnUnsubscribed(channels);
			}
		}

		public void OnStatusUpdate(string userId, int status, bool gotMessage, object message)
		{
			var user = GetOrAddUser(userId);
			// Updates for users not marked as friends are dropped and not forwarded to listeners.
			if (!user.IsFriend)
				return;
			// The old status is captured before SetStatus replaces it, so the event carries both
			// the new and the old status.
			var oldStatus = user.Status;
			user.SetStatus(status, message);
			userStatusEvent?.Invoke(user, oldStatus);

			foreach (var listener in clientListeners)
			{
				listener.OnStatusUpdate(userId, status, gotMessage, message);
			}
		}

		public void OnUserSubscribed(string channel, string user)
		{
			foreach (var listener in clientListeners)
			{
				listener.OnUserSubscribed(channel, user);
			}
		}

		public void OnUserUnsubscribed(string channel, string user)
		{
			foreach (var listener in clientListeners)
			{
				listener.OnUserUnsubscribed(channel, user);
			}
		}

		#endregion
	}
}
