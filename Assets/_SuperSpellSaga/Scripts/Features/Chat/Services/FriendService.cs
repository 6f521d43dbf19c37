/*
 * Answers questions about the local user's friends by combining the friend list in the game-state
 * model with online statuses from the chat model, both fetched from GlobalContext on every call.
 * The counting and filtering methods walk the friend list and look up each friend's status by tag.
 * GetFriendsWithStatus also requires the chat client to know that user as a friend.
 * GetActivityText turns one friend's status and status message into a localized label, handing the
 * offline and profile cases to private helpers. Nothing is cached, so results follow what the
 * models hold at call time.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Chat.PhotonClient.api;
using Assets._SuperSpellSaga.Scripts.Features.Chat.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Models;
using Assets._SuperSpellSaga.Scripts.Features.Chat.Enums;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Social.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Services
{
	public class FriendService: IService
	{
		public bool HasFriends()
		{
			// Only checks that the list has entries; online status plays no part.
			return GlobalContext.GetModel<IGameState>().User.Friends.Value.Count > 0;
		}
        
		public bool IsConnectedToFacebook()
		{
			return !string.IsNullOrEmpty(GlobalContext.GetModel<IGameState>().User.FriendObject.FacebookId);
		}

		public bool IsChallenge(FriendOnlineStatusVo friendOnlineStatusVo)
		{
			// Calls Equals on statusMessage, so the message must not be null; GetActivityText
			// checks for an empty message before calling this. A match against the local user's
			// tag marks a challenge aimed at this player.
			return friendOnlineStatusVo.statusMessage.Equals(GlobalContext.GetModel<IGameState>().User.FriendObject.Tag);
		}

		public IEnumerable<FriendOnlineStatusVo> GetFriendStates()
		{
			// Iterator method: the models are read only when enumeration starts, and one status is
			// yielded per friend in list order.
			List<Friend> friends  = GlobalContext.GetModel<IGameState>().User.Friends.Value;
			IChatModel chatModel = GlobalContext.GetModel<IChatModel>();

			foreach(Friend friend in friends)
			{
				yield return chatModel.GetOnlineStatus(friend.Tag) ;
			}
		}

		public int GetOnlineFriendCount()
		{
			int num = 0;
			List<Friend> friends  = GlobalContext.GetModel<IGameState>().User.Friends.Value;
			IChatModel chatModel = GlobalContext.GetModel<IChatModel>();

			foreach(Friend friend in friends)
			{
				// Any status other than OFFLINE counts, including fighting and match-result
				// states. Example: friends in MENU, OFFLINE and FIGHTING give 2.
				if(chatModel.GetOnlineStatus(friend.Tag).status != EPlayerStatus.OFFLINE) 
				{
					num++;
				}
			}

			return num;
		}
        
		public bool HasFriendsWithStatus(EPlayerStatus status)
		{
			// Builds the whole filtered list just to test whether it is non-empty.
			return GetFriendsWithStatus(status).Count > 0;
		}

		public List<Friend> GetFriendsWithStatus(EPlayerStatus status)
		{
			List<Friend> friends  = GlobalContext.GetModel<IGameState>().User.Friends.Value;
			IChatModel chatModel = GlobalContext.GetModel<IChatModel>();
			List<Friend> filteredFriends = new List<Friend>();

			foreach(Friend friend in friends)
			{
				IChatUser user = chatModel.ChatClient.GetUser(friend.Tag);

				// A friend with a matching status is still left out when the chat client has no
				// user for the tag or doesn't mark that user as a friend.
				if (chatModel.GetOnlineStatus(friend.Tag).status == status && user != null && user.IsFriend) {
					filteredFriends.Add(friend);
				}
			}

			return filteredFriends;
		}

		public ILocalizedText GetActivityText(FriendOnlineStatusVo friendOnlineStatusVo, bool isLocalPlayer)
		{
			// The local player always shows as available, whatever the status value holds.
			if (isLocalPlayer)
			{
				return new LocalizedText("label_friend_status_available");
			}

			switch (friendOnlineStatusVo.status)
			{
				case EPlayerStatus.MENU:
					return new LocalizedText("label_friend_status_available");
				case EPlayerStatus.DECKBUILDING:
					return new LocalizedText("label_friend_status_deckbuilder");
				case EPlayerStatus.LOOKING_FOR_FRIENDLYFIGHT:
					// An empty message means an open friendly-fight search. Otherwise the message
					// holds a tag, and only one equal to the local user's tag shows as a
					// challenge; any other shows as available.
					if (string.IsNullOrEmpty(friendOnlineStatusVo.statusMessage))
					{
						return new LocalizedText("label_friend_status_friendlyfight");
					}
					else
					{
						return IsChallenge(friendOnlineStatusVo) ? new LocalizedText("label_friend_status_challenge") : new LocalizedText("label_friend_status_available");
					}
				case EPlayerStatus.OFFLINE:
					return GetOfflineText(friendOnlineStatusVo);
				case EPlayerStatus.FIGHTING_BOT:
					// Here the status message is itself used as a localization key and wrapped in
					// a nested LocalizedText, unlike FIGHTING, which passes it as plain text.
					return new LocalizedText("label_friend_status_infight_name", new LocalizedText(friendOnlineStatusVo.statusMessage));
				case EPlayerStatus.FIGHTING:
					if (string.IsNullOrEmpty(friendOnlineStatusVo.statusMessage))
					{
						return new LocalizedText("label_friend_status_infight_noname");
					}
					else
					{
						return new LocalizedText("label_friend_status_infight_name", friendOnlineStatusVo.statusMessage);
					}
				case EPlayerStatus.WATCHING_REPLAY:
					return new LocalizedText("label_friend_status_replay_name");
				case EPlayerStatus.SKIN_MENU:
					return new LocalizedText("label_friend_status_skinmenu_name");
				case EPlayerStatus.PLAYER_PROFILE:
					return GetProfileWatchingText(friendOnlineStatusVo);
				case EPlayerStatus.KT_PLAY:
					return new LocalizedText("label_friend_status_ktPlay_name");
				case EPlayerStatus.CLAN_MATCHMAKING:
					return new LocalizedText("label_friend_status_clanMatchmaking");
				case EPlayerStatus.MATCH_RESULT_VICTORY:
					return new LocalizedText("label_friend_status_matchResult_victory", friendOnlineStatusVo.statusMessage);
				case EPlayerStatus.MATCH_RESULT_DRAW:
					return new LocalizedText("label_friend_status_matchResult_draw", friendOnlineStatusVo.statusMessage);
				case EPlayerStatus.MATCH_RESULT_DEFEAT:
					return new LocalizedText("label_friend_status_matchResult_defeat", friendOnlineStatusVo.statusMessage);
				default:
					// Statuses not listed above get an empty key.
					return new LocalizedText("");
			}
		}
  
		private ILocalizedText GetProfileWatchingText(FriendOnlineStatusVo friendStatus)
		{
			if(string.IsNullOrEmpty(friendStatus.statusMessage))
			{
				// An empty message means the friend is viewing their own profile; otherwise the
				// message is passed as the name of the profile being viewed.
				return new LocalizedText("label_friend_status_playerprofile_own");
			}
			return new LocalizedText("label_friend_status_playerprofile_name", friendStatus.statusMessage);
		}

		private ILocalizedText GetOfflineText(FriendOnlineStatusVo friendStatus)
		{
			User localUser = GlobalContext.GetModel<IGameState>().User;
			string localUserVersion = localUser.FriendObject.UserVersion;
			// An offline friend whose stored UserVersion differs from the local user's shows as an
			// incompatible version instead of offline. Example: local version equal to the
			// friend's version gives the offline label.
			string remoteUserVersion = localUser.GetFriend(friendStatus.friendTag).UserVersion;
			return localUserVersion == remoteUserVersion ? new LocalizedText("label_friend_status_offline") : new LocalizedText("label_friend_status_incompatibleVersion");
		}
	}
}
