/*
 * Polls the match state model on a repeating 0.5 second timer, comparing Time.time with the
 * model's SyncStartTime while IsSynching is set. Start registers the timer and Stop removes it;
 * each does nothing when already in that state. The observer keeps no count of its own, so the
 * wait is always measured from the model's start time.
 */
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Game.Match.Observer {
    /// <summary>
    /// While running, checks every 0.5 s how long the match has been waiting for the other players
    /// to report the current turn, and raises OnTresholdReached once that wait reaches
    /// SYNC_THRESHOLD seconds; it then stops itself.
    /// </summary>
    public class SynchronizationObserver {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SynchronizationObserver));

        public const float SYNC_CHECK_INTERVAL = 0.5f;
        public const float SYNC_THRESHOLD = 5.0f;

        private TimerHandle syncCheckHandle;

        public Signal OnTresholdReached { get; private set; }
        public bool IsRunning { get; private set; }

        public SynchronizationObserver() {
            this.OnTresholdReached = new Signal();
        }

        public void Start() {
            if (!IsRunning) {
                LOGGER.LogInfo("Starting SynchronizationObserver!");
                this.syncCheckHandle = GlobalContext.GetService<TimerService>().AddTimer(CheckSynchronization, SYNC_CHECK_INTERVAL, true, -1f, false);
                IsRunning = true;
            }
        }

        public void Stop() {
            if (IsRunning) {
                LOGGER.LogInfo("Stopping SynchronizationObserver!");

                GlobalContext.GetService<TimerService>().RemoveTimer(syncCheckHandle);
                IsRunning = false;
            }
        }

        private void CheckSynchronization() {
            IMatchStateModel matchState = GlobalContext.GetModel<IMatchStateModel>();
            // Time.time is scaled game time, so the threshold counts game seconds. With
            // SyncStartTime 10.0 the threshold is met on the first tick at or after 15.0, which
            // can be up to 0.5 s late.
            if (matchState.IsSynching && Time.time - matchState.SyncStartTime >= SYNC_THRESHOLD) {
                LOGGER.LogInfo("Synchronization threshold reached!");
                // Stopping before the dispatch makes it fire once per Start, and a listener may
                // start it again.
                Stop();
                OnTresholdReached.Dispatch();
            }
        }
    }
}
