/*
 * Polls the Photon connection state on a repeating TimerService timer and reports the result once,
 * through OnReconnected or through OnFailedToReconnect with a reason. Start resets the retry count
 * and the elapsed time before it registers the timer. Start and Stop do nothing when the observer
 * is already in that state.
 */
using Assets._SuperSpellSaga.Scripts.Constants;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Observer {
    /// <summary>
    /// While running, checks every second whether the client is back in its match room. A lost
    /// connection is opened again (at most MAX_RETRIES times); a client that is connected again but
    /// not in a room has lost its room. Gives up after RECONNECTION_TIMEOUT seconds. Either outcome
    /// stops the observer before it is reported.
    /// </summary>
    public class ReconnectionObserver {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ReconnectionObserver));

        public const float RECONNECTION_CHECK_INTERVAL = 1.0f;
        public const float RECONNECTION_TIMEOUT = 20.0f;
        public const int MAX_RETRIES = 5;

        private TimerHandle reconnectionCheckHandle;
        private int retries;
        /// <summary>
        /// This counts timer ticks rather than clock time: it grows by one interval per tick.
        /// </summary>
        private float elapsedTime;

        public Signal OnReconnected { get; private set; }
        public Signal<EReconnectionFailReason> OnFailedToReconnect { get; private set; }
        public bool IsRunning { get; private set; }

        public ReconnectionObserver() {
            this.OnReconnected = new Signal();
            this.OnFailedToReconnect = new Signal<EReconnectionFailReason>();
        }

        public void Start() {
            if (!IsRunning) {
                LOGGER.LogInfo("Starting ReconnectionObserver!");
                retries = 0;
                elapsedTime = 0f;
                this.reconnectionCheckHandle = GlobalContext.GetService<TimerService>().AddTimer(CheckReconnection, RECONNECTION_CHECK_INTERVAL, true, -1f, false);
                IsRunning = true;
            }
        }

        public void Stop() {
            if (IsRunning) {
                LOGGER.LogInfo("Stopping ReconnectionObserver!");

                GlobalContext.GetService<TimerService>().RemoveTimer(reconnectionCheckHandle);
                IsRunning = false;
            }
        }

        private void CheckReconnection() {
            // After 20 ticks elapsedTime reaches 20 and the timeout branch is taken.
            elapsedTime += RECONNECTION_CHECK_INTERVAL;

            // The order of the checks matters. Being in a room beats everything, and a ready
            // connection without a room fails at once, even before the timeout.
            if (PhotonNetwork.inRoom) {
                LOGGER.LogInfo("Reconnected!");
                // Stopping before the dispatch means no later tick reports a second time, and a
                // listener that calls Start gets a fresh run.
                Stop();
                OnReconnected.Dispatch();
            } else if (PhotonNetwork.connectedAndReady) {
                Fail(EReconnectionFailReason.RoomDoesNotExist);
            } else if (elapsedTime >= RECONNECTION_TIMEOUT) {
                Fail(EReconnectionFailReason.Timeout);
            } else if (!PhotonNetwork.connected && !PhotonNetwork.connecting) {
                // The check comes before the increment, so five attempts are made and the next
                // idle tick fails. With ticks one second apart, the 20 second timeout can come
                // first.
                if (retries >= MAX_RETRIES) {
                    Fail(EReconnectionFailReason.TooManyRetries);
                    return;
                }

                retries++;
                LOGGER.LogInfo("Reconnecting, attempt {0}", retries);
                // A false return means the attempt could not even begin, which ends the observer
                // at once instead of spending more retries.
                if (!PhotonNetwork.ConnectUsingSettings(GameVersion.PhotonVersion)) {
                    Fail(EReconnectionFailReason.Error);
                }
            }
        }

        private void Fail(EReconnectionFailReason reason) {
            LOGGER.LogInfo("Reconnection failed: {0}", reason);
            Stop();
            OnFailedToReconnect.Dispatch(reason);
        }
    }
}
