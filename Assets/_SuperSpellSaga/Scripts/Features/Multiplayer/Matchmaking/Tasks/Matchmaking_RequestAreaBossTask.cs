/*
 * Sets up a private room, asks for an area boss match, and then collects the match's player
 * profiles from a Photon event reply. Execute fails if the client is not connected. Without a
 * room, it runs a nested create task for a hidden room. With a room, it closes and hides the room
 * and raises event 5 with the player id, the active hero id and the bot config as JSON.
 * OnPhotonEvent finishes on event 2 after storing the match id and profiles, and fails on event
 * 199. Disconnects and connection failures fail with Error unless an abort was requested.
 */
using System.Collections.Generic;

using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Photon;

using Assets._SuperSpellSaga.Scripts.Network.Data;
using ExitGames.Client.Photon;
using GameUtilities.Communication.Registries.impl;
using Newtonsoft.Json;
using Galbezo.Scripts.Logger;
using Svipe.Scripts.InputManager;
using UnityEngine;
using ExitGames.Client.Photon.Lite;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_RequestAreaBossTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_RequestAreaBossTask));

        /// <summary>
        /// Filled from the event 2 reply just before OnFinished runs; null until then.
        /// </summary>
        public Dictionary<int, MatchPlayerData> MatchPlayerProfiles { get; private set; }

        readonly private AbstractRoomInfo roomInfo;
        readonly private TypedLobby lobby;
        readonly private BotMatchParticipant.BotConfig matchBotInfo;

        Matchmaking_CreateRoomTask createRoomTask;

        public Matchmaking_RequestAreaBossTask(AbstractRoomInfo roomInfo, TypedLobby lobby, BotMatchParticipant.BotConfig matchBotInfo)
        {
            this.roomInfo = roomInfo;
            this.lobby = lobby;
            this.matchBotInfo = matchBotInfo;
        }

        protected override void Execute()
        {
            if (!PhotonNetwork.connectedAndReady)
            {
                OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
                return;
            }
            
            if(PhotonNetwork.room == null)
            {
                // we have not joined a room
                createRoomTask = new Matchmaking_CreateRoomTask(roomInfo, lobby, true);
                // This task's own Execute, OnAborted and OnFailed are passed as the nested task's
                // callbacks. When Execute runs again with a room present, it takes the other
                // branch.
                createRoomTask.Execute(Execute, OnAborted, OnFailed);
            }
            else
            {
                // room is present
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
                // The room is closed and hidden before the player count is checked, so even a room
                // that fails here stops taking new players. Any second player present fails the
                // task with TooManyPlayers.
                if (PhotonNetwork.room.PlayerCount > 1)
                {
                    OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyPlayers);
                    return;
                }
                IGameState gameState = GlobalContext.GetModel<IGameState>();
                string json = JsonUtility.ToJson(NetworkParser.ParseMatchBotInfo(matchBotInfo));
                // The payload order is the player id as a string, then the decrypted active hero
                // definition id, then the bot config as JSON.
                object[] content = new object[] {
                    gameState.User.PlayerId.ToString(),
                    gameState.User.HeroStorage.ActiveHero.Definition.Id.GetDecrypted(),
                    json
                };

                RaiseEventOptions options = new RaiseEventOptions { Receivers = ReceiverGroup.All };
                // ReceiverGroup.All includes this client as well as the other players in the room.
                GlobalContext.GetService<PhotonPlugin>().PhotonGameObject.RaiseEvent(5, content, true, options);
            }
        }

        #region Photon Callbacks

        public override void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            LOGGER.LogInfo("EventCode: {0}, senderId: {1}, content: {2}", eventCode, senderId, content);   
            // Codes other than 2 and 199 are ignored, and the task keeps waiting.
            switch (eventCode)
            {
                case 2:
                    // The content is read as a JSON string of BackendMatchUserData. Its match id
                    // is dispatched before the profiles are parsed and the task finishes.
                    BackendMatchUserData backendMatchUserData = JsonUtility.FromJson<BackendMatchUserData>(content as string);
                    string matchId = backendMatchUserData.matchId;
                    GlobalContext.GetSignal<SetMatchIdSignal>().Dispatch(matchId);
                    MatchPlayerProfiles = Network.NetworkParser.ParseBackendMatchUserData(backendMatchUserData);
                    OnFinished();
                    break;
                case 199:
                    LOGGER.LogError("Photon Error: {0}", content.ToString());
                    OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
                    break;
            }
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("[Matchmaking] OnDisconnectedFromPhoton");
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            LOGGER.LogError("Photon Error: {0}", "OnDisconnectedFromPhoton");
            OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            // The base handling runs first, followed by the same abort-or-fail rule used for a
            // disconnect.
            base.OnConnectionFail(cause);
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            LOGGER.LogError("Photon Error: {0}", cause.ToString);
            OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }
        #endregion
    }
}
