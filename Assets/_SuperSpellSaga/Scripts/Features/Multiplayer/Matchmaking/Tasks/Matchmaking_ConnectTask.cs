/*
 * Brings the Photon client to a ready master-server connection before later matchmaking steps run.
 * It retries on failure and gives up after too many counted attempts or a timeout. Execute starts
 * Connect, which checks for an abort and the attempt limit and stamps the configured view id on
 * the shared PhotonView. Connect then finishes at once, starts a connection, or reacts to the
 * current connection state. One timeout handle is shared by all these paths: each path removes the
 * pending timer before adding another, and finish, fail and abort all clear it. Photon callbacks
 * either complete the task on OnConnectedToMaster or count a failed attempt and schedule Connect
 * again after ConnectDelay.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Game.Match;
using ClassExtensions.Extensions;
using GameUtilities.Communication.Registries.impl;
using ExitGames.Client.Photon;
using ReadOnly.Scripts.Extensions;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Matchmaking.Tasks
{
    public class Matchmaking_ConnectTask : PhotonTask
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(Matchmaking_ConnectTask));

        /// <summary>
        /// Limit on counted failures. Connect fails with TooManyAttempts once attempt reaches it,
        /// so with the default of 5, the call made after five counted failures ends the task.
        /// </summary>
        public int MaxAttempts { get; set; }


        /// <summary>
        /// Seconds a started or pending connection may take before OnConnectTimeout fails the task;
        /// the default is 15.
        /// </summary>
        public float Timeout { set; get; }
    		
        /// <summary>
        /// Seconds to wait before Connect runs again after a failure or while Photon is
        /// disconnecting; the default is 1.
        /// </summary>
        public float ConnectDelay { set; get; }


        readonly private int photonViewId = -1; 

        /// <summary>
        /// Counted failures so far. The Disconnecting case and both connection-failure callbacks
        /// raise it.
        /// </summary>
        private int attempt;

        /// <summary>
        /// The single pending timeout timer, or null. It is removed before any replacement is
        /// added, so at most one timeout is pending.
        /// </summary>
        private TimerHandle timeoutHandle;

        readonly PhotonView photonView;

        readonly string photonVersion;

        public Matchmaking_ConnectTask(string photonVersion, int photonViewId)
        {
            Timeout = 15f;
            ConnectDelay = 1f;
            MaxAttempts = 5;

            this.photonVersion = photonVersion;
            this.photonViewId = photonViewId;
            // The view is taken from the shared Photon plugin object, so the view id set in
            // Connect applies to that shared view.
            this.photonView = GlobalContext.GetService<Photon.PhotonPlugin>().PhotonGameObject.PhotonView;
        }

        protected override void Execute()
        {
            this.Connect();
        }
        				
        void Connect()
        {
            LOGGER.LogInfo("Starting to Connect to Photon!");
            if (RequestedAbort)
            {
                LOGGER.LogInfo("Connect: RequestedAbort");
                OnAborted(taskAbortReason);
                return;
            }
            if (attempt >= MaxAttempts)
            {
                LOGGER.LogInfo("Connect: attempt >= MaxAttempts ({0} >= {1})", attempt, MaxAttempts);
                OnFailed(MatchTypes.EMatchmakingFailedReason.TooManyAttempts);
                return;
            }

            // The view id is re-applied on every attempt, so the shared view carries photonViewId
            // whenever a connection is made.
            if (photonViewId != photonView.viewID)
            {
                photonView.viewID = photonViewId;
            }

            // When the client is already connected to the master and ready, the task completes
            // through the same path as the callback and starts no new connection.
            if (PhotonNetwork.connectedAndReady)
            {
                LOGGER.LogInfo("Photon is ready and connected -> calling OnConnectedToMaster");
                OnConnectedToMaster();
                return;
            }
            LOGGER.LogInfo("Connection State before connect attempt: {0}", PhotonNetwork.connectionState);
            // A false return means no connection was started, so the current state decides whether
            // to wait under a timeout, finish, or retry.
            if (!PhotonNetwork.ConnectUsingSettings(photonVersion))
            {
                switch (PhotonNetwork.connectionState)	
                {
                    // Nothing is scheduled in this case; the task then depends on Photon callbacks
                    // to move on.
                    case ConnectionState.InitializingApplication:
                         break;
                    // Another connect is already under way, so only a fresh timeout is armed to
                    // bound the wait.
                    case ConnectionState.Connecting:
                        LOGGER.LogWarning("Photon is already connecting. Add Connect Timer");	
                        if(timeoutHandle != null)
                        {
                            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
                        }
                        timeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnConnectTimeout, Timeout);
                        break;
                    case ConnectionState.Connected:
                        // Connected but not yet ready for operations: the task waits for
                        // OnConnectedToMaster under a timeout.
                        if (!PhotonNetwork.connectedAndReady)
                        {
                            if(timeoutHandle != null)
                            {
                                GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
                            }
                            LOGGER.LogInfo("Photon is connnected, but not connected to Master... Starting Connect Timeout!");
                            timeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnConnectTimeout, Timeout);
                        }	
                        else
                        {
                            LOGGER.LogInfo("Photon is ready and connected -> calling OnConnectedToMaster");
                            OnConnectedToMaster();
                        }
                        break;
                    case ConnectionState.Disconnecting:
                        // A disconnect in progress counts as a failed attempt, and Connect retries
                        // after ConnectDelay.
                        attempt++;
                        this.DelayedCall(ConnectDelay, Connect);
                        break;
                    case ConnectionState.Disconnected:
                            LOGGER.LogWarning("Photon is disconnected, connecting in {0} again.", ConnectDelay);
                            this.DelayedCall(ConnectDelay, Connect);
                        break;
                }
            }
            else
            {
                LOGGER.LogInfo("Connecting");
                if(timeoutHandle != null)
                {
                    GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
                }
                // A connection was started, so slow progress is tracked and the timeout is armed;
                // success arrives through OnConnectedToMaster.
                this.StartSlowConnectionTimer();
                timeoutHandle = GlobalContext.GetService<TimerService>().AddTimer(OnConnectTimeout, Timeout);
            }
        }

        /// <summary>
        /// The timer service calls this after Timeout seconds without reaching the master; it stops
        /// the slow-connection timer and ends the task with Timeout.
        /// </summary>
        private void OnConnectTimeout()
        {
            LOGGER.LogError("Photon Connect Timeout, Disconnecting from Photon!");
            StopSlowConnectionTimer();
            OnFailed(MatchTypes.EMatchmakingFailedReason.Timeout);
        }

        /// <summary>
        /// Cancels the pending timeout before the base abort runs, so the timer does not call back
        /// into a task that has already ended.
        /// </summary>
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
        /// Reaching Photon alone does not finish the task. Only an abort is handled here;
        /// completion waits for OnConnectedToMaster.
        /// </summary>
        public override void OnConnectedToPhoton()
        {
            LOGGER.LogInfo("OnConnectedToPhoton");
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
        }		

        public override void OnConnectedToMaster()
        {
            LOGGER.LogInfo("OnConnectedToMaster");
            // Both timers are stopped before the abort check, so neither outlives the task
            // whichever way it ends.
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            if (RequestedAbort)
            {
                OnAborted(taskAbortReason);
                return;
            }
            OnFinished();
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

        /// <summary>
        /// Counts the failure and retries after ConnectDelay; Connect enforces MaxAttempts on its
        /// next run.
        /// </summary>
        public override void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            LOGGER.LogInfo("OnFailedToConnectToPhoton: {0}", cause.ToString);
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            attempt++;
            this.DelayedCall(ConnectDelay, Connect);
        }

        /// <summary>
        /// A lost connection takes the same counted retry path as OnFailedToConnectToPhoton.
        /// </summary>
        public override void OnConnectionFail(DisconnectCause cause)
        {
            LOGGER.LogInfo("OnConnectionFail: {0}", cause.ToString);
            StopSlowConnectionTimer();
            GlobalContext.GetService<TimerService>().RemoveTimer(timeoutHandle);
            timeoutHandle = null;
            attempt++;
            this.DelayedCall(ConnectDelay, Connect);
        }

        #endregion
    }
}
