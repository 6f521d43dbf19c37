/*
 * Polls PhotonNetwork.connectedAndReady every CONNECTION_CHECK_INTERVAL seconds on a TimerService
 * timer while running, keeping IsConnected current and dispatching OnConnectionLost when the check
 * fails. Start and Stop are guarded by IsRunning, so repeated calls add or remove the timer only
 * once.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Observer {
    public class ConnectionObserver {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ConnectionObserver));

        public const float CONNECTION_CHECK_INTERVAL = 0.3f;

        private TimerHandle connectionCheckHandle;

        public Signal OnConnectionLost { get; private set; }
        /// <summary>
        /// Stays false until the first poll after Start has run.
        /// </summary>
        public bool IsConnected { get; private set; }
        public bool IsRunning { get; private set; }

        public ConnectionObserver() {
            this.OnConnectionLost = new Signal();
        }

        public void Start() {
            if (!IsRunning) {
                LOGGER.LogInfo("Starting ConnectionObserver!");
                this.connectionCheckHandle = GlobalContext.GetService<TimerService>().AddTimer(CheckConnection, CONNECTION_CHECK_INTERVAL, true, -1f, false);
                IsRunning = true;
            }
        }

        public void Stop() {
            if (IsRunning) {
                LOGGER.LogInfo("Stopping ConnectionObserver!");

                GlobalContext.GetService<TimerService>().RemoveTimer(connectionCheckHandle);
                IsRunning = false;
            }
        }

        private void CheckConnection() {
            if (PhotonNetwork.connectedAndReady) {
                IsConnected = true;
            } else {
                LOGGER.LogInfo("Lost Connection!");
                IsConnected = false;
                // Dispatched on every failing poll, so listeners hear it about every 0.3 s for as
                // long as the connection stays down.
                OnConnectionLost.Dispatch();
            }
        }
    }
}
