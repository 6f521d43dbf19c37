/*
 * Runs the matchmaking step for a match against a bot over Photon. It makes sure a room exists and
 * closes it. Then it either finds that a second person is already there, or broadcasts a request
 * carrying the local player's id, active hero id and the bot configuration as JSON. Execute may
 * run twice: when no room exists, it hands control to a room-creation task whose success callback
 * is Execute itself. The task then waits on Photon callbacks. Event code 2 carries backend match
 * data that fills MatchPlayerProfiles and finishes the task, while disconnects, error code 199 and
 * extra players end it as failed or aborted.
 */
using Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using UnityEngine;
using BotConfig = Assets._SuperSpellSaga.Scripts.Features.BotSystem.Entities.BotMatchParticipant.BotConfig;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_RequestBotMatch : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_RequestBotMatch));

        /// <summary>
        /// Only set when Execute had to create the room; that task reports back through this task's
        /// Execute, OnAborted and OnFailed.
        /// </summary>
        private Matchmaking_CreateRoomTask createRoomTask;
        private readonly AbstractRoomInfo roomInfo;
        private readonly TypedLobby lobby;
        private readonly BotConfig matchBotInfo;
        /// <summary>
        /// Set once the room holds requiredPlayerCount people; in that case event 2 finishes the
        /// task without consulting a pending abort.
        /// </summary>
        private bool IsPvPMatch;

        public float WaitForPlayerTimeout { get; set; }
        /// <summary>
        /// Null until event code 2 arrives; keyed by whatever ints
        /// NetworkParser.ParseBackendMatchUserData produces.
        /// </summary>
        public Dictionary<int, MatchPlayerData> MatchPlayerProfiles { get; private set; }

        /// <summary>
        /// The initializer value of 2 is always replaced by the constructor argument.
        /// </summary>
        private readonly int requiredPlayerCount = 2;

        public Matchmaking_RequestBotMatch(int requiredPlayerCount, AbstractRoomInfo roomInfo, TypedLobby lobby, BotConfig matchBotInfo)
        {
            WaitForPlayerTimeout = 5f;

            this.requiredPlayerCount = requiredPlayerCount;
            this.roomInfo = roomInfo;
            this.lobby = lobby;
            this.matchBotInfo = matchBotInfo;
        }

        protected override void Execute()
        {
            // Checked first so that a re-entry after room creation still honours an abort
            // requested in the meantime.
            if (RequestedAbort)
            {
                LOGGER.LogInfo("PvE Request: RequestedAbort");
                OnAborted(this.taskAbortReason);
                return;
            }

            if (!PhotonNetwork.connectedAndReady)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
                return;
            }

            // With no room yet, a room task is started and this method returns; on success that
            // task calls Execute again, which then reaches the steps below.
            if (PhotonNetwork.room == null)
            {
                this.createRoomTask = new Matchmaking_CreateRoomTask(this.roomInfo, this.lobby, true);
                this.createRoomTask.Execute(this.Execute, this.OnAborted, this.OnFailed);
                return;
            }

            // The room is hidden and closed before the player count is checked, so the bot request
            // is decided on a fixed set of occupants.
            PhotonNetwork.room.IsVisible = false;
            PhotonNetwork.room.IsOpen = false;

            if (PhotonNetwork.room.PlayerCount > this.requiredPlayerCount)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyPlayers);
                return;
            }

            // A full room means a person is present: the task becomes non-abortable and returns
            // without raising the bot request, waiting for event 2 instead.
            if (PhotonNetwork.room.PlayerCount == this.requiredPlayerCount)
            {
                LOGGER.LogInfo("Enough Players for PvP");
                IsAbortable.Value = false;
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
                IsPvPMatch = true;
                return;
            }

            var activeUser = GlobalContext.GetModel<IGameState>().User;
            var botInfo = JsonUtility.ToJson(NetworkParser.ParseMatchBotInfo(this.matchBotInfo), false);
            // Payload order is player id as string, decrypted active hero id, then the bot JSON;
            // ReceiverGroup.All addresses every client in the room.
            var content = new object[] { activeUser.PlayerId.ToString(), activeUser.HeroStorage.ActiveHero.Definition.Id.GetDecrypted(), botInfo };
            var raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            GlobalContext.GetService<Photon.PhotonPlugin>().PhotonGameObject.RaiseEvent(4, content, true, raiseEventOptions);
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            // Applies the same count rule as Execute to a player who joins while the task is
            // waiting.
            if (PhotonNetwork.room.PlayerCount > this.requiredPlayerCount)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyPlayers);
            }
            else if (PhotonNetwork.room.PlayerCount == this.requiredPlayerCount)
            {
                this.IsPvPMatch = true;
                this.IsAbortable.Value = false;
            }
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            LOGGER.LogInfo("[Matchmaking] OnPhotonPlayerDisconnected");
            // Any other player leaving ends the task as failed, whatever the count.
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.OtherPlayerDisconnected);
        }

        public override void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            LOGGER.LogInfo("EventCode: {0}, senderId: {1}, content: {2}", eventCode, senderId, content);

            // A pending abort takes precedence over any event content, including error code 199.
            if (RequestedAbort)
            {
                LOGGER.LogInfo("PvE Request: RequestedAbort");
                OnAborted(this.taskAbortReason);
                return;
            }

            switch (eventCode)
            {
                case 2:
                    {
                        // content is expected to be a JSON string; a non-string gives null through
                        // the as cast. The match id signal is dispatched before any abort check,
                        // so it goes out even if the task then aborts.
                        BackendMatchUserData backendMatchUserData = JsonUtility.FromJson<BackendMatchUserData>(content as string);
                        var matchId = backendMatchUserData.matchId;
                      
                        GlobalContext.GetSignal<Features.Core.Signals.SetMatchIdSignal>().Dispatch(matchId);

                        this.MatchPlayerProfiles = NetworkParser.ParseBackendMatchUserData(backendMatchUserData);
                        // In PvP mode with a full profile set the task finishes at once: a person
                        // joined, so it is no longer abortable and the abort check below is skipped.
                        if (IsPvPMatch && MatchPlayerProfiles.Count == requiredPlayerCount)
                        {
                            this.OnFinished();
                            return;
                        }

                        // Reached for a bot match or an incomplete profile set; here a pending
                        // abort still takes effect even though the profiles were already stored.
                        if (RequestedAbort)
                        {
                            LOGGER.LogInfo("PvE Request: RequestedAbort");
                            OnAborted(this.taskAbortReason);
                            return;
                        }

                        this.OnFinished();
                    }
                    break;
                case 199:
                    // Event codes other than 2 and 199 fall through the switch and are ignored.
                    LOGGER.LogError("Photon Error: {0}", content.ToString());
                    this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
                    break;
            }
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("[Matchmaking] OnDisconnectedFromPhoton");

            // A disconnect after an abort request completes the abort instead of being reported as
            // an error.
            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            LOGGER.LogError("Photon Error: {0}", "OnDisconnectedFromPhoton");
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            // The base handler runs first, then the same abort-versus-error choice as on
            // disconnect.
            base.OnConnectionFail(cause);

            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            LOGGER.LogError("Photon Error: {0}", cause);
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }
    }
}
