/*
 * Runs the matchmaking step for a friend match inside a room the client has already joined.
 * Execute checks the connection and player count. When a player is still missing, it opens the
 * room and starts a timeout; in every passing case it broadcasts the local profile as event code
 * 20. An event 20 carrying two distinct player ids and their profile JSON fills
 * MatchPlayerProfiles and finishes the task. On timeout the task raises event code 22, whose
 * handler leaves the room, and the return to the master server then fails the task unless an abort
 * was requested.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Components;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Data;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_RequestFriendMatchTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_RequestFriendMatchTask));

        private bool isRoomReady;
        private ASSHMatchmakingController.States state;
        private readonly AbstractRoomInfo roomInfo;
        /// <summary>
        /// Handle of the pending timeout, or null when none is running; every completion path
        /// clears it so OnNoUserJoinedRoom cannot fire after the task ended.
        /// </summary>
        private Core.Services.TimerHandle waitForPlayerHandle;

        public float WaitForPlayerTimeout { get; set; }
        public Dictionary<int, MatchPlayerData> MatchPlayerProfiles { get; private set; }

        private readonly int requiredPlayerCount = 2;
      
        public Matchmaking_RequestFriendMatchTask(
                int requiredPlayerCount, AbstractRoomInfo roomInfo)
        {
            // Created up front because OnReceivedPlayerData checks it for duplicate ids before
            // adding to it.
            this.MatchPlayerProfiles = new Dictionary<int, MatchPlayerData>();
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

            // Unlike the bot task, no room is created here; the caller must already have joined
            // one.
            if (PhotonNetwork.room == null)
            {
                this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotInRoom);
                return;
            }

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
                // With fewer than requiredPlayerCount players, the room is opened so the friend
                // can join, and a timer of WaitForPlayerTimeout seconds (5 by default) is started.
                state = ASSHMatchmakingController.States.WaitingForPlayers;
                PhotonNetwork.room.IsVisible = true;
                PhotonNetwork.room.IsOpen = true;

                float waitForPlayerTimeout = this.WaitForPlayerTimeout;
                waitForPlayerHandle = GlobalContext.GetService<Core.Services.TimerService>().AddTimer(this.OnNoUserJoinedRoom, waitForPlayerTimeout);
            }
            // Runs after both branches, so the profile is sent whether or not the second player is
            // already present.
            SendPlayerData();
        }

        private void OnNoUserJoinedRoom()
        {
            LOGGER.LogInfo("[Matchmaking] OnNoUserJoinedRoom!");

            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            // The room is closed on timeout either way; if the friend arrived in time, the task
            // also becomes non-abortable.
            PhotonNetwork.room.IsVisible = false;
            PhotonNetwork.room.IsOpen = false;

            if (PhotonNetwork.room.PlayerCount == this.requiredPlayerCount)
            {
                LOGGER.LogInfo("[Matchmaking] Enough Players to Play! Not leaving room!");
                isRoomReady = true;
                IsAbortable.Value = false;
            }

            waitForPlayerHandle = null;
            // Event 22 goes to all clients including this one; OnPhotonEvent handles code 22 by
            // leaving the room, which leads on to OnConnectedToMaster.
            GlobalContext.GetService<Photon.PhotonPlugin>().PhotonGameObject.RaiseEvent(22, null, true, new RaiseEventOptions {Receivers = ReceiverGroup.All});
        }

        private void SendPlayerData()
        {
            var raiseEventOptions = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            var activeUser = GlobalContext.GetModel<IGameState>().User;
            // The active user is turned into a profile, then into a backend player using the game
            // database, then back into a profile before being written as JSON.
            var content = JsonUtility.ToJson(
                NetworkParser.ParseMatchPlayerProfile(
                    NetworkParser.ParseBackendMatchPlayer(
                        NetworkParser.ParseMatchPlayerProfile(activeUser),
                        GlobalContext.GetModel<Features.Common.Services.GameDatabaseModel>().Database)), false);

            // Payload is two items: player id as string and the profile JSON.
            GlobalContext.GetService<Photon.PhotonPlugin>().PhotonGameObject.RaiseEvent(20, new object[] { activeUser.PlayerId.ToString(), content }, true, raiseEventOptions);
        }

        private void OnReceivedPlayerData(int senderId, object content)
        {
            object[] contentArray = content as object[];

            // Expects at least five items: [0] match id, [1] and [3] two distinct int player ids
            // not yet stored, [2] and [4] their JSON profiles. A two-item array like the one
            // SendPlayerData raises fails the length check and is only logged.
            if (contentArray == null || contentArray.Length < 5
                || !(contentArray[1] is int) || !(contentArray[3] is int)
                || !(contentArray[2] is string) || !(contentArray[4] is string)
                || (int)contentArray[1] == (int)contentArray[3]
                || this.MatchPlayerProfiles.ContainsKey((int)contentArray[1])
                || this.MatchPlayerProfiles.ContainsKey((int)contentArray[3]))
            {
                LOGGER.LogError("Unexpected player data from sender {0}", senderId);
                return;
            }

            // Item [0] is not type-checked; a non-string gives a null match id.
            string matchId = contentArray[0] as string;
            GlobalContext.GetSignal<Features.Core.Signals.SetMatchIdSignal>().Dispatch(matchId);

            MatchPlayerData firstUserProfile = NetworkParser.ParseBackendMatchPlayer(JsonUtility.FromJson<BackendMatchPlayer>(contentArray[2] as string),
                    GlobalContext.GetModel<Features.Common.Services.GameDatabaseModel>().Database);
            MatchPlayerData secondUserProfile = NetworkParser.ParseBackendMatchPlayer(JsonUtility.FromJson<BackendMatchPlayer>(contentArray[4] as string),
                GlobalContext.GetModel<Features.Common.Services.GameDatabaseModel>().Database);


            // Example: content {"m", 7, a, 9, b} stores 7→a and 9→b; a later message reusing 7 or
            // 9 is rejected by the check above.
            this.MatchPlayerProfiles.Add((int)contentArray[1], firstUserProfile);
            this.MatchPlayerProfiles.Add((int)contentArray[3], secondUserProfile);

            OnFinished();
        }

        public override void Abort(MatchTypes.EMatchmakingAbortedReason reason)
        {
            base.Abort(reason);

            // The timer is removed and Photon disconnected only while the task is still abortable;
            // once a second player has made it non-abortable, these steps are skipped.
            if (IsAbortable.Value)
            {
                GlobalContext.GetService<Core.Services.TimerService>().
                    RemoveTimer(this.waitForPlayerHandle);
                this.waitForPlayerHandle = null;

                // The resulting disconnect callback completes the task through OnAborted when
                // RequestedAbort is set.
                PhotonNetwork.Disconnect();
            }
        }

        protected override void OnAborted(MatchTypes.EMatchmakingAbortedReason reason)
        {
            // Both completion paths stop the timer first, so the timeout cannot run against a
            // finished task.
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


        public override void OnConnectedToMaster()
        {
            base.OnConnectedToMaster();

            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            // Reaching the master server while this task runs means the room was left, for example
            // after event 22, so without an abort request it counts as not enough players.
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.NotEnoughPlayers);
        }

        public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            // Too many players fail the task; exactly enough closes the room, blocks aborts and
            // cancels the pending timeout.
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
            // Any other player leaving fails the task, even before the match data arrived.
            this.OnFailed(MatchTypes.EMatchmakingFailedReason.OtherPlayerDisconnected);
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("[Matchmaking] OnDisconnectedFromPhoton");

            if (RequestedAbort)
            {
                this.OnAborted(this.taskAbortReason);
                return;
            }

            this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }

        public override void OnLeftRoom()
        {
            // Only logs; the outcome after leaving is decided in OnConnectedToMaster.
            LOGGER.LogInfo("OnLeftRoom");
        }

        public override void OnPhotonEvent(byte eventCode, object content, int senderId)
        {
            LOGGER.LogInfo("EventCode: {0}, senderId: {1}, content: {2}", eventCode, senderId, content);

            // Unlike the bot task, there is no abort check here; codes other than 20, 22 and 199
            // are ignored.
            switch (eventCode)
            {
                case 20:
                    OnReceivedPlayerData(senderId, content);
                    break;
                case 199:
                    LOGGER.LogError("Photon Error: {0}", content.ToString());
                    this.OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
                    break;
                case 22:
                    LOGGER.LogInfo("Leaving room allowed!");
                    PhotonNetwork.LeaveRoom(true);
                    break;
            }
        }
    }
}
