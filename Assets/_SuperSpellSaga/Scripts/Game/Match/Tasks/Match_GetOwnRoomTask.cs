/*
 * Moves the local client into a fresh room of its own where a bot takes the place of a given
 * player. Execute fails at once when not connected, creates the room directly when no room is
 * joined, and otherwise leaves the current room and carries on from OnConnectedToMaster.
 * CreateRoom builds the room info and a bot config from the replaced player's data and passes them
 * to a Matchmaking_RequestBotMatch request, whose success attaches the bot and finishes this task.
 * A Photon disconnect ends the task as aborted or failed, depending on whether an abort was
 * requested.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.api;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks;
using Assets._SuperSpellSaga.Scripts.Network.Requests.Blueprints;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Tasks {

	public class Match_GetOwnRoomTask : PhotonTask {

		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Match_GetOwnRoomTask));

		private IGameMode gameMode;
		private SuperSpellPlayer playerToReplace;
		private BotDefinition bot;

		public Match_GetOwnRoomTask(IGameMode gameMode, SuperSpellPlayer playerToReplace, BotDefinition bot) {
			this.gameMode = gameMode;
			this.playerToReplace = playerToReplace;
			this.bot = bot;
		}

		protected override void Execute() {
			if (!PhotonNetwork.connected) {
				LOGGER.LogWarning("Cannot create room when not connected!");
				OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
				return;
			}

			if (PhotonNetwork.room == null) {
				LOGGER.LogInfo("Creating own room, since current room is already null!");
				CreateRoom();
				return;
			} else {
				// If the leave call is refused the task fails with Error; otherwise nothing more
				// happens here until a Photon callback arrives.
				bool didLeaveRoom = PhotonNetwork.LeaveRoom(true);
				if (!didLeaveRoom) {
					LOGGER.LogError("Could not leave room, unknown reason!");
					OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
					return;
				} else {
					LOGGER.LogInfo("Leaving room in order to create a new one!");
					return;
				}
			}
		}



		private void OnReplacedPlayer() {
			GlobalContext.GetSignal<AttachBotToPlayerSignal>().Dispatch(playerToReplace, bot);

			OnFinished();
		}

		public override void OnLeftRoom() {
			base.OnLeftRoom();
			LOGGER.LogInfo("OnLeftRoom");
		}

		public override void OnConnectedToMaster() {
			base.OnConnectedToMaster();

			// An abort requested while the room change was in progress is honoured here instead of
			// creating the room.
			if (RequestedAbort) {
				OnAborted(taskAbortReason);
			} else {
				CreateRoom();
			}
		}

		private void CreateRoom() {
			LOGGER.LogInfo("OnLeftRoom, starting to create a new room");

			var arenaRoomInfo = new Assets._SuperSpellSaga.Scripts.Components.ArenaMatchRoomInfo(gameMode);
			// Both the room info and the bot config take the replaced player's seed.
			arenaRoomInfo.Seed = playerToReplace.Seed;
			arenaRoomInfo.PlayerLifeTime = 1000;
			arenaRoomInfo.GameModeId = (int)gameMode.Id;

			Features.BotSystem.Entities.BotMatchParticipant.BotConfig botAsMatchEntity = new Features.BotSystem.Entities.BotMatchParticipant.BotConfig();
			botAsMatchEntity.BotDefinition = bot;
			botAsMatchEntity.BotName = playerToReplace.PlayerProfile.PlayerName;
			// Power and skill Elo are both set from the replaced player's one Elo value, cast to
			// int.
			botAsMatchEntity.BotPowerElo = (int)playerToReplace.PlayerProfile.Elo;
			botAsMatchEntity.BotSkillElo = (int)playerToReplace.PlayerProfile.Elo;
			botAsMatchEntity.AreaId = playerToReplace.PlayerProfile.AreaId;
			botAsMatchEntity.HeroLevel = playerToReplace.PlayerProfile.CharacterLevel;
			botAsMatchEntity.Skin = bot.BotCharacter.GetSkin((int)playerToReplace.PlayerProfile.SkinId, true);
			botAsMatchEntity.Seed = playerToReplace.Seed;
			botAsMatchEntity.Deck = playerToReplace.CardDeck;

			// The lobby name is built from the game mode id, so each mode uses its own SQL lobby.
			var lobby = new TypedLobby("Lobby_" + gameMode.Id, LobbyType.SqlLobby);

			var botMatchRequest = new Features.Multiplayer.Matchmaking.Tasks.Matchmaking_RequestBotMatch(gameMode.RequiredPlayerCount, arenaRoomInfo, lobby, botAsMatchEntity);
			// The request's success, abort and failure outcomes are routed to this task's own
			// handlers.
			botMatchRequest.Execute(OnReplacedPlayer, OnAborted, OnFailed);
		}

		public override void OnPhotonEvent(byte eventCode, object content, int senderId) {
			base.OnPhotonEvent(eventCode, content, senderId);
		}

		public override void OnDisconnectedFromPhoton() {
			base.OnDisconnectedFromPhoton();

			if (RequestedAbort) {
				OnAborted(taskAbortReason);
			} else {
				OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
			}
		}
	}

}
