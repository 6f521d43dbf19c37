/*
 * Keeps the local player's chat state around one PhotonChatClient. It connects the client, passes
 * channel subscriptions and private messages through to it, pushes the player's own status, and
 * keeps a table of friend online statuses keyed by tag. Each friend status report replaces that
 * tag's entry and is dispatched on FriendOnlineStatusChangedSignal together with the previous
 * status. UpdateService must be called regularly so the client can service its connection, and
 * Dispose disconnects it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using ExitGames.Client.Photon.Chat;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Models
{
	public class ChatModel : IChatModel
	{
		public PhotonChatClient ChatClient { get; private set; }

		/// <summary>
		/// Holds the latest status for each friend tag; it is cleared each time a new connection is
		/// started.
		/// </summary>
		private readonly Dictionary<string, FriendOnlineStatusVo>
			friendStates = new Dictionary<string, FriendOnlineStatusVo>();

		private string[] currentFriendTags;

		private EPlayerStatus currentStatus = EPlayerStatus.MENU;
		private string currentStatusMessage = "";
		private float friendConnectTime;

		private ObscuredString clientId;

		public ChatModel()
		{
			ChatClient = new PhotonChatClient();
		}

		public void Init(string appId, ObscuredString localUserId, IChatClientListener listener)
		{
			Connect(appId, localUserId, listener);
		}

		public IEnumerable<FriendOnlineStatusVo> GetFriendStates()
		{
			return friendStates.Values;
		}

		public void Dispose()
		{
			ChatClient.Disconnect();
		}

		public FriendOnlineStatusVo GetOnlineStatus(string tag)
		{
			if (friendStates.ContainsKey(tag))
				return friendStates[tag];
			// Unknown tags read as offline, with offline as the old status and no message, and
			// nothing is stored for them.
			return new FriendOnlineStatusVo(tag, EPlayerStatus.OFFLINE, EPlayerStatus.OFFLINE, null);
		}

		public void SetFriendStatus(string tag, EPlayerStatus status, string statusMessage = null)
		{
			// A tag seen for the first time counts as coming from offline, so
			// FriendOnlineStatusChangedCommand treats it as a friend coming online.
			var oldStatus = EPlayerStatus.OFFLINE;
			if (friendStates.ContainsKey(tag))
			{
				oldStatus = friendStates[tag].status;
				// The old entry is removed so that the Add below cannot throw on a duplicate key.
				friendStates.Remove(tag);
			}
			else if (friendConnectTime + 5.0f > Time.realtimeSinceStartup)
			{
				// A first report inside the five-second window after friendConnectTime gets an old
				// status equal to its new one, so no online toast follows.
				oldStatus = status;
			}

			FriendOnlineStatusVo statusVo = new FriendOnlineStatusVo(tag, status, oldStatus, statusMessage);

			friendStates.Add(tag, statusVo);
			// The signal fires for every report, including unchanged ones, and listeners filter
			// those out.
			GlobalContext.GetSignal<FriendOnlineStatusChangedSignal>().Dispatch(statusVo);
		}

		public void UpdateService()
		{
			// Nothing is serviced until the client has been set up.
			if (ChatClient == null || ChatClient.State == ChatState.Uninitialized)
				return;

			ChatClient.Update();
		}

		private void Connect(string appId, ObscuredString localUserId, IChatClientListener listener)
		{
			// Returns without doing anything while a connection is in progress or live, so a
			// repeated Init keeps the current session and does not add the new listener.
			if (ChatClient.State != ChatState.Disconnected && ChatClient.State != ChatState.Uninitialized)
				return;
			currentFriendTags = null;
			friendStates.Clear();

			clientId = localUserId;
			ChatClient.AddChatListener(listener);
			ChatClient.Connect(appId, GameVersion.PhotonVersion, "US", clientId);
		}

		public void SetClientStatus(EPlayerStatus status, string statusMessage)
		{
			currentStatus = status;
			currentStatusMessage = statusMessage;
			// The status is stored even when the client is not ready; it is only sent by a later
			// UpdateOnlineStatus call made in the ready state.
			UpdateOnlineStatus();
		}

		public void UpdateOnlineStatus()
		{
			if (IsConnectedAndReady())
				ChatClient.SetUserStatus((int)currentStatus, currentStatusMessage);
		}

		public bool IsConnected()
		{
			return ChatClient.IsConnected();
		}

		public bool IsConnectedAndReady()
		{
			return ChatClient.IsConnectedAndReady();
		}

		public IChatChannel SubscribeToChannel(string channelName, object anchor, int messagesFromHistory = 0)
		{
			return ChatClient.SubscribeToChannel(channelName, anchor, messagesFromHistory);
		}

		public void UnsubscribeFromChannel(string channelName, object anchor)
		{
			ChatClient.UnSubscribeFromChannel(channelName, anchor);
		}

		public void SendPrivateMessage(string user, string message)
		{
			// Sending goes through the user's delegate, so the message is queued in
			// PhotonChatClient when the client is not ready and sent from OnConnected.
			ChatClient.GetUser(user).SendMessage(message);
		}
	}
}
