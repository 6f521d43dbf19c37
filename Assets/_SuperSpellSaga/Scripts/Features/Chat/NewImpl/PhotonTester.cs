/*
 * Drives a PhotonChatClient by hand from inspector fields, for trying out connecting, channel
 * subscription, messaging, status and friends. Awake creates the client and channel dictionary and
 * registers private-message and status listeners, and Update pumps the client each frame and
 * copies its state into State. Connect must run before the other actions. Subscribe keeps each
 * returned channel keyed by name so sends and Unsubscribe can find it. Incoming messages and
 * status changes are only written to the Unity log.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.Constants;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.impl;
using Packages.Syrarel.Runtime.Attributes;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.NewImpl
{

	public class PhotonTester : MonoBehaviour
	{
		private const string chatAppId = "YOUR_PHOTON_CHAT_APP_ID";

		private PhotonChatClient client;

		public string ClientId;

		public string[] ChannelNames;
		public string[] Friends;
		public string State;
		public string TargetChannel;
		public string TargetUser;
		public string Message;

		public int StatusCode;



		void Update()
		{
			// Relies on Awake having created client; Unity calls Awake before the first Update.
			client.Update();
			State = client.State.ToString();
		}


		Dictionary<string, IChatChannel> channels;

		[ExposeToEditor]
		private void Connect()
		{
			client.Connect(chatAppId, GameVersion.PhotonVersion, "US", ClientId);
		}

		[ExposeToEditor]
		private void Disconnect()
		{
			client.Disconnect();
			Debug.Log("Disconnecting..");
		}

		[ExposeToEditor]
		private void Subscribe()
		{
			// Drops every earlier subscription first, so repeated clicks don't leave old channels
			// with this listener still attached.
			Unsubscribe();
			foreach (string channelName in ChannelNames)
			{
				IChatChannel channel = client.SubscribeToChannel(channelName, this, 0);
				channel.AddMessageListener(OnMessageReceived);
				channels[channelName] = channel;
			}
		}


		[ExposeToEditor]
		private void Unsubscribe()
		{
			foreach (var channel in channels)
			{
				channel.Value.RemoveMessageListener(OnMessageReceived);
				client.UnSubscribeFromChannel(channel.Key, this);
			}


			// Cleared after the loop, not inside it, because removing dictionary entries while
			// enumerating them would throw.
			channels.Clear();
		}

		[ExposeToEditor]
		private void SendMessageToChannel()
		{
			// TargetChannel must be a name subscribed through Subscribe; otherwise the dictionary
			// indexer throws KeyNotFoundException.
			channels[TargetChannel].PublishMessage(Message);
		}

		[ExposeToEditor]
		private void SendPrivateToChannel()
		{
			client.GetUser(TargetUser).SendMessage(Message);
		}

		[ExposeToEditor]
		private void SetStatus()
		{
			client.SetUserStatus(StatusCode, null);
		}

		[ExposeToEditor]
		private void AddFriends()
		{
			client.AddFriends(Friends);
		}

		void Awake()
		{
			client = new PhotonChatClient();
			channels = new Dictionary<string, IChatChannel>();

			client.AddPrivateMessageListener(OnPrivateMessageReceived);
			client.AddStatusListener(OnStatusChanged);
		}

		void OnStatusChanged(IChatUser user, ChatUserStatus prevstatus)
		{
			Debug.LogFormat("[{0}] Status changed from {1} to {2}", user.Id, prevstatus.Code, user.Status.Code);
		}

		void OnPrivateMessageReceived(IChatUser user, ChatMessage mesage)
		{
			Debug.LogFormat("[{0}] Received: {1}", mesage.Sender, mesage.Message);
		}

		public void OnMessageReceived(ChatMessage message)
		{
			Debug.LogFormat("[{0}] Received: {1} from {2}", message.ChannelName, message.Message, message.Sender);
		}

	}
}
