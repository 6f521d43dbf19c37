/*
 * Fills a progress bar as match ticks advance toward the owner's next card-wave spawn tick. Start
 * subscribes to the wave, tick and match signals and calls ResetProgress, which reads the owner's
 * next spawn turn, so SetPlayer has to have set the owner by then. Each tick recomputes progress,
 * but the bar only moves forward until a reset. When the spawn turn shifts for a reason other than
 * Spawn, the bar stalls and the animator shows a paused state, which clears once progress advances
 * again. A Spawn-reason update restarts the bar, while a spawned wave or match end fills it.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views
{
    using Features.GridSystem.Helpers;
    using Features.GridSystem.Models;
    using Features.GridSystem.Signals;
    using Features.MatchSystem.Models;
    using Features.MatchSystem.Models.api;
    using Features.MatchSystem.Services;
    using Features.MatchSystem.Signals;
    using Features.MatchSystem.VOs;
    using GameUtilities.Communication.Registries.impl;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityUtilities.UI.impl;

    public class WaveSpawnTimerPanel : MonoBehaviour, IPlayerView
    {
        #region Inspector Fields

        #pragma warning disable 0649
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private ProgressBar progressBar;
        #pragma warning restore 0649

        #endregion Inspector Fields

        #region Cached Variables

        private SuperSpellPlayer owner;
        /// <summary>
        /// Tick at which the bar counts as empty; it is shifted whenever the next spawn tick moves,
        /// so the bar's span stays the same.
        /// </summary>
        private Int32 progressStartTick;
        private Int32 nextSpawnTick;
        /// <summary>
        /// Highest progress drawn since the last reset; set to -1 by a reset.
        /// </summary>
        private Single shownProgress;
        /// <summary>
        /// Callers that have already fired the Pause trigger during the current stall; cleared when
        /// progress advances.
        /// </summary>
        private readonly HashSet<object> pauseCallers = new HashSet<object>();

        #endregion Cached Variables

        #region IPlayerView Implementation

        public void SetPlayer(SuperSpellPlayer player)
        {
            owner = player;
        }

        #endregion IPlayerView Implementation

        #region Methods

        private void Start()
        {
            GlobalContext.GetSignal<NextWaveTurnUpdatedSignal>().AddListener(OnNextWaveTurnUpdated);
            GlobalContext.GetSignal<CardWaveSpawnedSignal>().AddListener(OnWaveSpawned);
            GlobalContext.GetSignal<MatchTickSignal>().AddListener(OnMatchTick);
            GlobalContext.GetSignal<MatchFinishedSignal>().AddListener(OnMatchFinished);
            GlobalContext.GetSignal<MatchStartedSignal>().AddListener(OnMatchStarted);

            ResetProgress();
        }

        private void OnDestroy()
        {
            GlobalContext.GetSignal<NextWaveTurnUpdatedSignal>().RemoveListener(OnNextWaveTurnUpdated);
            GlobalContext.GetSignal<CardWaveSpawnedSignal>().RemoveListener(OnWaveSpawned);
            GlobalContext.GetSignal<MatchTickSignal>().RemoveListener(OnMatchTick);
            GlobalContext.GetSignal<MatchFinishedSignal>().RemoveListener(OnMatchFinished);
            GlobalContext.GetSignal<MatchStartedSignal>().RemoveListener(OnMatchStarted);

            pauseCallers.Clear();
        }

        private void OnMatchStarted()
        {
            ResetProgress();
        }

        private void OnNextWaveTurnUpdated(SuperSpellPlayer player, object caller, EWaveTurnUpdateReasons reason, Int32 nextSpawnTurn)
        {
            if (player != owner)
            {
                return;
            }

            Int32 oldNextSpawnTick = nextSpawnTick;
            nextSpawnTick = GlobalContext.GetService<MatchTurnService>().GetStartTickOfTurn(nextSpawnTurn);

            if (reason == EWaveTurnUpdateReasons.Spawn)
            {
                ResetProgress();
                return;
            }

            // Keeps the span from start to spawn tick fixed and slides it along with the new spawn
            // tick. Example: start 100, spawn 200 and tick 150 show 0.5; a delay to 240 moves
            // start to 140, so progress becomes 0.1 and the bar holds at 0.5 until tick 190.
            Int32 progressTickOffset = oldNextSpawnTick - progressStartTick;
            progressStartTick = nextSpawnTick - progressTickOffset;

            UpdateProgress();

            // Each distinct caller fires the Pause trigger once per stall; the paused flag is set
            // in every case, even right after UpdateProgress has cleared it.
            if (!pauseCallers.Contains(caller))
            {
                pauseCallers.Add(caller);
                animator.SetTrigger(AnimatorParameters.PauseTrigger);
            }

            animator.SetBool(AnimatorParameters.IsPaused, true);
        }

        private void OnMatchTick()
        {
            UpdateProgress();
        }

        private void ShowProgress(Single progress)
        {
            progressBar.SetProgress(progress);
        }

        private void ResetProgress()
        {
            ShowProgress(0);
            progressStartTick = GlobalContext.GetModel<IMatchStateModel>().CurrentTick;

            Int32 nextSpawnTurn = GlobalContext.GetModel<IGridWaveModel>().GetPlayerData(owner).NextSpawnTurn;
            nextSpawnTick = GlobalContext.GetService<MatchTurnService>().GetStartTickOfTurn(nextSpawnTurn);
            // With -1 stored, the next UpdateProgress draws even a progress of 0, since 0 exceeds
            // it.
            shownProgress = -1;

            UpdateProgress();
        }

        private void UpdateProgress()
        {
            // Fraction of the start-to-spawn span that has elapsed, clamped to 0..1; start 100,
            // spawn 200 and tick 130 give 0.3.
            Single progress = Mathf.Clamp01((Single)(GlobalContext.GetModel<IMatchStateModel>().CurrentTick - progressStartTick) / (Single)(nextSpawnTick - progressStartTick));

            // Values lower than or equal to the shown one are ignored, and this is what freezes
            // the bar after the spawn tick moves later.
            if (progress <= shownProgress)
            {
                return;
            }
            shownProgress = progress;

            // Any forward movement ends the pause and forgets the callers that triggered it.
            animator.SetBool(AnimatorParameters.IsPaused, false);
            pauseCallers.Clear();
            ShowProgress(shownProgress);
        }
        private void OnWaveSpawned(SuperSpellPlayer player)
        {
            if (player != owner)
            {
                return;
            }

            // Fills the bar without changing shownProgress or the start tick; only ResetProgress,
            // run on Start, match start or a Spawn-reason turn update, restarts it.
            ShowProgress(1);
            animator.SetTrigger(AnimatorParameters.SpawnTrigger);
        }

        private void OnMatchFinished(MatchResultVO result)
        {
            ShowProgress(1);
        }

        #endregion Methods

        #region AnimatorParameters

        private static class AnimatorParameters
        {
            /// <summary>
            /// Hashed once, so animator calls use integer IDs rather than strings.
            /// </summary>
            public static readonly Int32 SpawnTrigger = Animator.StringToHash("Spawn");
            public static readonly Int32 PauseTrigger = Animator.StringToHash("Pause");
            public static readonly Int32 IsPaused = Animator.StringToHash("IsPaused");
        }

        #endregion AnimatorParameters
    }
}
