/*
 * Runs the matchmaking step for a player-versus-player match in a room the client has already
 * joined. Execute validates the connection and the player count. When a player is missing, it
 * opens the room and starts a timer at least as long as the room's remaining matchmaking time; it
 * then broadcasts the local player id and active hero id as event code 1. The task finishes when
 * event code 2 delivers backend match data with exactly requiredPlayerCount profiles. On timeout
 * the client leaves the room, and the following return to the master server fails the task as
 * NotEnoughPlayers.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_RequestPvPMatchTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_RequestPvPMatchTask));

        private bool isRoomReady;
        private ASSHMatchmakingController.States state;
        private readonly AbstractRoomInfo roomInfo;
        private Core.Services.TimerHandle waitForPlayerHandle;

        public float WaitForPlayerTimeout { get; set; }
        /// <summary>
        /// Null until event code 2 arrives, then replaced as a whole by the parsed backend data.
        /// </summary>
        public Dictionary<int, MatchPlayerData> MatchPlayerProfiles { get; private set; }

        private readonly int requiredPlayerCount = 2;

        public Matchmaking_RequestPvPMatchTask(
                int requiredPlayerCount, AbstractRoomInfo roomInfo)
        {
            this.WaitForPlayerTimeout = 5f;
            this.requiredPlayerCount = requiredPlayerCount;
            this.roomInfo = roomInfo;
        }

        protected override void Execute()
        {
            if (!PhotonNetwork.connectedAndReady)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
                return;
            }

            if (PhotonNetwork.room == null)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotInRoom);
                return;
            }

            // More occupants than required fail at once; exactly the required count closes the
            // room and blocks aborts.
            if (PhotonNetwork.room.PlayerCount > this.requiredPlayerCount)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyPlayers);
                return;
            }

            if (PhotonNetwork.room.PlayerCount == this.requiredPlayerCount)
            {
                IsAbortable.Value = false;
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;
                isRoomReady = true;
            }
            else
            {
                state = ASSHMatchmakingController.States.WaitingForPlayers;
                PhotonNetwork.room.IsVisible = true;
                PhotonNetwork.room.IsOpen = true;

                // Example: with WaitForPlayerTimeout 5 and 12 seconds of matchmaking time left,
                // the timer runs 12 seconds; with 2 seconds left it runs 5.
                float waitForPlayerTimeout = Mathf.Max(WaitForPlayerTimeout, roomInfo.GetMatchmakingTimeLeft());
                waitForPlayerHandle = GlobalContext.GetService<Core.Services.TimerService>().AddTimer(this.OnNoUserJoinedRoom, waitForPlayerTimeout);
            }

            LOGGER.LogInfo("[Matchmaking] Sending Player Id!");
            var raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            var activeUser = GlobalContext.GetModel<IGameState>().User;
            // Sent after both branches; the payload is the player id as string plus the decrypted
            // active hero id, addressed to all clients in the room.
            GlobalContext.GetService<Photon.PhotonPlugin>().PhotonGameObject.RaiseEvent(1, new object[] { activeUser.PlayerId.ToString(), activeUser.HeroStorage.ActiveHero.Definition.Id.GetDecrypted() }, true, raiseEventOptions);
        }

        private void OnNoUserJoinedRoom()
        {
            LOGGER.LogInfo("[Matchmaking] OnNoUserJoinedRoom!");

            // With an abort pending, the timeout only completes the abort; otherwise the room is
            // left and OnConnectedToMaster later fails the task.
            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            LOGGER.LogInfo("Leaving Room now!");
            PhotonNetwork.LeaveRoom(true);
            // The timer has already fired, so the handle no longer refers to a pending timer.
            waitForPlayerHandle = null;
        }

        public override void OnConnectedToMaster()
        {
            base.OnConnectedToMaster();

            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            // Being back on the master server means the room is gone; without an abort request
            // this counts as not enough players.
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotEnoughPlayers);
        }

        public override void Abort(MatchTypes.EMatchmakingAbortedReason reason)
        {
            base.Abort(reason);

            // Only while the task is still abortable are the timer removed and Photon
            // disconnected; the disconnect then reports the abort through
            // OnDisconnectedFromPhoton.
            if (IsAbortable.Value)
            {
                GlobalContext.GetService<Core.Services.TimerService>().
                    RemoveTimer(this.waitForPlayerHandle);
                this.waitForPlayerHandle = null;

                PhotonNetwork.Disconnect();
            }
        }
        protected override void OnAborted(MatchTypes.EMatchmakingAbortedReason reason)
        {
            // Stopping the timer here keeps OnNoUserJoinedRoom from leaving the room after the
            // task has already completed.
            GlobalContext.GetService<Core.Services.TimerService>().RemoveTimer(waitForPlayerHandle);
            this.waitForPlayerHandle = null;

            base.OnAborted(reason);
        }

        protected override void OnFailed(MatchTypes.EMatchmakingFailedReason reason)
        {
            GlobalContext.GetService<Core.Services.TimerService>().RemoveTimer(waitForPlayerHandle);
            this.waitForPlayerHandle = null;

            base.OnFailed(reason);
        }

        public override void OnLeftRoom()
        {
            LOGGER.LogInfo("OnLeftRoom");
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            // Same count rule as Execute; reaching the full count also cancels the pending
            // timeout.
            if (PhotonNetwork.room.PlayerCount > this.requiredPlayerCount)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyPlayers);
            }
            else if (PhotonNetwork.room.PlayerCount == this.requiredPlayerCount)
            {
                isRoomReady = true;
                IsAbortable.Value = false;
                PhotonNetwork.room.IsVisible = false;
                PhotonNetwork.room.IsOpen = false;

                if (waitForPlayerHandle != null)
                {
                    GlobalContext.GetService<Core.Services.TimerService>().RemoveTimer(this.waitForPlayerHandle);
                    this.waitForPlayerHandle = null;
                }
            }
        }

        public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            LOGGER.LogInfo("[Matchmaking] OnPhotonPlayerDisconnected");
            // Any other player leaving fails the task, even after the room was full.
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.OtherPlayerDisconnected);
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("[Matchmaking] OnDisconnectedFromPhoton");

            // A disconnect after an abort request completes the abort instead of being logged as
            // an error.
            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            LOGGER.LogError("Photon Error: {0}", "OnDisconnectedFromPhoton");
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }

        public override void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            LOGGER.LogInfo("EventCode: {0}, senderId: {1}, content: {2}", eventCode, senderId, content);

            switch (eventCode)
            {
                case 2:
                    {
                        // state moves to StartingMatch before parsing; content must be a JSON
                        // string.
                        state = ASSHMatchmakingController.States.StartingMatch;

                        BackendMatchUserData backendMatchUserData = JsonUtility.FromJson<BackendMatchUserData>(content as string);
                        var matchId = backendMatchUserData.matchId;
                        // The match id is dispatched before the profile count is checked, so it
                        // goes out even when the task then fails.
                        GlobalContext.GetSignal<Features.Core.Signals.SetMatchIdSignal>().Dispatch(matchId);

                        MatchPlayerProfiles = NetworkParser.ParseBackendMatchUserData(backendMatchUserData);

                        // Example: with requiredPlayerCount 2, backend data yielding one profile
                        // fails as NotEnoughPlayers, and two profiles finish the task; no abort
                        // check is made here.
                        if (this.MatchPlayerProfiles.Count != this.requiredPlayerCount)
                        {
                            OnFailed(MatchTypes.EMatchmakingFailedReason.NotEnoughPlayers);
                            return;
                        }

                        this.OnFinished();
                    }
                    break;
                case 199:
                    // Any event code other than 2 and 199 is ignored.
                    LOGGER.LogError("Photon Error: {0}", content.ToString());
                    this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
                    break;
            }
        }

        public override void OnConnectionFail(DisconnectCause cause)
        {
            // Runs the base handler first, then chooses between abort and error as on disconnect.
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
