/*
 * Looks for a random Photon room in the given lobby that matches a query built from the room info
 * and the required player count. It retries until it joins a room that already holds another
 * player. JoinRoom checks for an abort and MaxAttempts, counts the attempt and sends the join
 * request. StartNewJoinAttempt clears the timeout and schedules JoinRoom after joinDelay while
 * matchmaking time remains. Failed joins, joining an empty room and leaving a room all lead back
 * to StartNewJoinAttempt, while a timeout, a disconnect or running out of time fails the task.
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
    public class Matchmaking_JoinTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_JoinTask));

        /// <summary>
        /// Seconds to wait between join attempts.
        /// </summary>
        protected float joinDelay = 0.2f;

        /// <summary>
        /// Raised before each request and passed to the query builder; subclasses read it.
        /// </summary>
        public int Attempt { get; private set; }

        public int MaxAttempts { set; get; }
  
        public float Timeout { set; get; }

        private int requiredPlayerCount = 2;
        private AbstractRoomInfo roomInfo;
        private TypedLobby lobby;

        TimerHandle timeoutHandle;

        public Matchmaking_JoinTask(AbstractRoomInfo roomInfo, int requiredPlayerCount, TypedLobby lobby)
        {
            Timeout = 7f;
            // A high attempt cap. StartNewJoinAttempt also stops retrying when roomInfo reports no
            // matchmaking time left.
            MaxAttempts = 777;
            Attempt = 0;

            this.roomInfo = roomInfo;
            this.requiredPlayerCount = requiredPlayerCount;
            this.lobby = lobby;
        }

        protected override void Execute()
        {
            JoinRoom();
        }
        				
        private void JoinRoom()
        {
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }

            if (Attempt >= MaxAttempts)
            {
                OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
                return;
            }

            Attempt++;
            // The query is built for each attempt, so each attempt can use different filters.
            string sqlquery = roomInfo.CreateSqlQuery(Attempt);
            LOGGER.LogDebug("Joining room! Sql-Query: {0}", sqlquery);
            // requiredPlayerCount is cast to byte as the expected maximum player count, so values
            // above 255 wrap around.
            if (!PhotonNetwork.JoinRandomRoom(null, (byte)requiredPlayerCount, MatchmakingMode.RandomMatching, lobby, sqlquery))
            {
                LOGGER.LogWarning("Cannot join room! Connection lost?");	
                if (!PhotonNetwork.connectedAndReady)
                {
                    OnFailed(MatchTypes.EMatchmakingFailedReason.NotConnected);
                    return;
                }
                // The request was refused while the client is still connected, so a new attempt
                // follows after joinDelay.
                StartNewJoinAttempt();
            }
            else
            {
                this.StartSlowConnectionTimer();
                // Any earlier timeout is removed, so only the newest join request is timed.
                GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
                timeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnJoinTimeout, Timeout);
            }
        }

        void StartNewJoinAttempt()
        {
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            // Running out of matchmaking time is reported as TooManyAttempts.
            if (roomInfo.GetMatchmakingTimeLeft() <= 0f)
            {
                OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
                return;
            }
            this.DelayedCall(joinDelay, JoinRoom);
        }

        private void OnJoinTimeout()
        {
            LOGGER.LogError("Photon Join Timeout!");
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

        public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            LOGGER.LogDebug("OnPhotonJoinRoomFailed - Start Retry! Message: {0}", codeAndMsg[1]);	
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            StartNewJoinAttempt();
        }

        public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            LOGGER.LogDebug("OnPhotonRandomJoinFailed - Start Retry! Message: {0}", codeAndMsg[1]);	
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            StartNewJoinAttempt();
        }

        public override void OnJoinedRoom()
        {
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            // Being alone in the room means no one else is waiting there. The client leaves, and
            // OnLeftRoom then starts a new attempt.
            if (PhotonNetwork.room.PlayerCount == 1)
            {
                LOGGER.LogDebug("Joined empty room, leaving room!");	
                PhotonNetwork.LeaveRoom(true);
            }
            else
            {
                // Once another player is present, the task can no longer be aborted before it
                // finishes.
                IsAbortable.Value = false;
                OnFinished();
            }
        }
        /// <summary>
        /// Runs after leaving an empty room, or after any other leave, and continues the search.
        /// </summary>
        public override void OnLeftRoom()
        {
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            StartNewJoinAttempt();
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
