/*
 * Shows playback progress and the time left until the recorded match ends, and removes itself when
 * the configured mode is not a ReplayGameMode. Start reads the end tick and shows the total
 * duration. It then syncs to the current tick and subscribes to the match tick signal, which
 * recomputes the progress and remaining time on every tick.
 */
#region

using System;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.GameModes.impl;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Signals;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.UI.impl;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View {
    public class ReplayTimerWidget : MonoBehaviour {
        [SerializeField]
        private ProgressBar timeProgressbar;

        [SerializeField]
        private LocalizedTextComponent timerTxt;

        private LocalizedTimerWithUnits timerText;

        /// <summary>
        /// Tick at which the recording ends; it is the divisor for progress and the base for the
        /// time left.
        /// </summary>
        private int matchEndTick;

        private void Start() {
            var replayGameMode = GlobalContext.GetModel<IMatchConfigurationModel>().GameMode as ReplayGameMode;

            // Destroying here also returns before the subscription below is made.
            if (replayGameMode == null) {
                Destroy(gameObject);
                return;
            }

            matchEndTick = replayGameMode.Replay.MatchEndTick;

            float totalDuration = (float) GlobalContext.GetService<MatchTickService>()
                                                       .GetTickDuration(matchEndTick);
            
            // One timer text object is created here and reused; later updates only change its
            // duration.
            timerText = new LocalizedTimerWithUnits(TimeSpan.FromSeconds(totalDuration));
            timerTxt.SetText(timerText);
            timeProgressbar.SetProgress(0f);
            // Syncs right away, so a playback that is already past tick zero shows the correct
            // state before the first tick signal.
            UpdateTimerProgress();

            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);
        }

        protected void OnDestroy() {
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);
        }

        private void OnMatchTick() {
            UpdateTimerProgress();
        }

        private void UpdateTimerProgress() {
            int currentTick = (int) GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            if (currentTick < matchEndTick) {
                // Example: tick 300 of 1200 gives 0.25, and the remaining 900 ticks are converted
                // to seconds for the text.
                float timerProgress = (float) currentTick / matchEndTick;
                timeProgressbar.SetProgress(timerProgress);
                float timeLeft = (float) GlobalContext.GetService<MatchTickService>()
                                                      .GetTickDuration(matchEndTick - currentTick);
                timerText.SetDuration(TimeSpan.FromSeconds(timeLeft));
                
                timerTxt.SetText(timerText);
            }
            else {
                // Reached at or past the end tick, and also when matchEndTick is 0, which keeps
                // the division above from running on zero.
                timeProgressbar.SetProgress(1f);
                timerTxt.SetText(EmptyText.Instance);
            }
        }
    }
}
