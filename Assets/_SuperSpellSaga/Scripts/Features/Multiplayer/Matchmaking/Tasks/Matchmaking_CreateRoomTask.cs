/*
 * Creates a Photon room described by the room info in the given lobby, optionally closed and
 * invisible, and finishes once the client has joined that room. Execute calls CreateRoom, which
 * checks for an abort and the attempt limit, counts the attempt and sends the create request. A
 * refused request is retried after CreateDelay as long as the client is still connected. An
 * accepted request arms a Timeout timer, which OnCreatedRoom, the failure callback, abort and fail
 * all clear. A create failure reported by Photon retries through CreateRoom, and leaving the room
 * or disconnecting fails the task unless an abort was requested.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Helper;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Registries.impl;
using ExitGames.Client.Photon;
using ReadOnly.Scripts.Extensions;
using Galbezo.Scripts.Logger;
using ExitGames.Client.Photon.Lite;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_CreateRoomTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_CreateRoomTask));

        public float CreateDelay { set; get; }

        public float Timeout { set; get; }

        /// <summary>
        /// Fixed limit on create attempts. With 5, the sixth CreateRoom call fails with
        /// TooManyAttempts.
        /// </summary>
        private int maxAttempts = 5;
        readonly private AbstractRoomInfo roomInfo;
        readonly private TypedLobby lobby;
        /// <summary>
        /// When true, the room is created closed and invisible, so other players can neither find
        /// nor join it.
        /// </summary>
        readonly private bool hiddenRoom;
        private int attempt;

        TimerHandle timeoutHandle;

        public Matchmaking_CreateRoomTask(AbstractRoomInfo roomInfo, TypedLobby lobby, bool hiddenRoom = false)
        {
            Timeout = 7f;
            CreateDelay = 1f;

            this.roomInfo = roomInfo;
            this.lobby = lobby;
            this.hiddenRoom = hiddenRoom;
        }

        protected override void Execute()
        {
            CreateRoom();
        }
        				
        protected virtual void CreateRoom()
        {
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }

            if (attempt >= maxAttempts)
            {
                OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
                return;
            }

            // Counted before sending, so refused requests and failures reported by Photon both use
            // up attempts.
            attempt++;
            LOGGER.LogInfo("Creating room!");

            RoomOptions roomOptions = roomInfo.CreateRoomOptions();
            roomOptions.IsOpen = !hiddenRoom;
            roomOptions.IsVisible = !hiddenRoom;
            // A null name lets Photon assign the room name.
            if (!PhotonNetwork.CreateRoom(null, roomOptions, lobby))
            {
                LOGGER.LogWarning("Cannot create room! Connection lost?");
                // A refusal while the client is not connected and ready cannot succeed on retry,
                // so the task fails with NotConnected.
                if (!PhotonNetwork.connectedAndReady)
                {
                    OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
                    return;
                }
                this.DelayedCall(CreateDelay, CreateRoom);
            }
            else
            {
                this.StartSlowConnectionTimer();
                // Bounds the wait for Photon's answer; OnCreatedRoom or OnPhotonCreateRoomFailed
                // removes this timer.
                timeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnCreateTimeout, Timeout);
            }
        }

        private void OnCreateTimeout()
        {
            LOGGER.LogError("Photon Create Room Timeout, Disconnecting from Photon!");
            // The timer has already fired, so its handle is dropped before the task fails.
            timeoutHandle = null;
            OnFailed(MatchTypes.EMatchmakingFailedReason.Timeout);
        }

        protected override void OnAborted(MatchTypes.EMatchmakingAbortedReason reason)
        {
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            base.OnAborted(reason);
        }

        protected override void OnFailed(MatchTypes.EMatchmakingFailedReason reason)
        {
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            base.OnFailed(reason);
        }

        #region Photon Callbacks

        /// <summary>
        /// Only stops the timers and checks for an abort. The task finishes in OnJoinedRoom, which
        /// Photon raises for the creator after the room is made.
        /// </summary>
        public override void OnCreatedRoom()
        {
            LOGGER.LogInfo("OnCreatedRoom");
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
        }

        public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            LOGGER.LogInfo("OnPhotonCreateRoomFailed");
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            // Retries after CreateDelay; the attempt limit in CreateRoom ends the loop.
            this.DelayedCall(CreateDelay, CreateRoom);
        }

        public override void OnJoinedRoom()
        {
            LOGGER.LogInfo("OnJoinedRoom");
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            OnFinished();
        }

        /// <summary>
        /// Leaving the room before the task finishes counts as an error unless an abort was
        /// requested.
        /// </summary>
        public override void OnLeftRoom()
        {
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            OnFailed(MatchTypes.EMatchmakingFailedReason.Error);
        }

        public override void OnDisconnectedFromPhoton()
        {
            LOGGER.LogInfo("OnDisconnectedFromPhoton");
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
        }

        #endregion
    }
}
