/*
 * Animates a win-count gain as a sequence step. The widget first shows the previous state and
 * amount, particles fly from the source position to the widget, and their arrival calls Victory
 * with the new amount. The widget's FinishedPointGain event then ends the step by applying the new
 * state. A previous amount of 5 or more jumps straight to the collectable state and finishes at
 * once. Skip cuts the particles and sets the new state and amount directly.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class WinCountIncreaseMapRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public ParticleAttractorAnimator ParticleAnimator;
            public WinCountRewardWidget WinCountWidget;
            public AAudioProvider SpawnAudioProvider;
            public AAudioProvider AudioProvider;

            public int ParticleCount = 10;
            public float CountUpDelay = 0.1f;
        }

        [Serializable]
        public class Data
        {
            public MapRewardStepPositionGetter SourcePositionGetter;
            public int PreviousAmount;
            public int NewAmount;
            public EWinCountRewardStates PreviousState;
            public EWinCountRewardStates NewState;
        }

        private readonly Config config;
        private readonly Data data;

        private EStepStates state;

        public WinCountIncreaseMapRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            state = EStepStates.Running;
            config.WinCountWidget.SetState(data.PreviousState, true);
            config.WinCountWidget.SetCurrentPoints(data.PreviousAmount);

            // if the win count is already full, skip animations and show the collectable state
            if (data.PreviousAmount >= 5)
            {
                config.WinCountWidget.SetState(EWinCountRewardStates.Collectable, true);
                state = EStepStates.Finished;
                return;
            }

            // Subscribed before the particles start so the widget's completion reaches this step.
            // PointGainFinished unsubscribes itself, so it runs once per subscription.
            config.WinCountWidget.FinishedPointGain += PointGainFinished;
            config.WinCountWidget.SetState(EWinCountRewardStates.Charging, true);
            var spawnPosition = data.SourcePositionGetter.GetPosition();
            // The target keeps the widget's y and z but uses an x of 0, so a widget at (3, -2, 0)
            // gives a target of (0, -2, 0).
            var parameters = new ParticleAttractorAnimator.Parameters
            {
                SpawnPosition = spawnPosition,
                TargetPosition = new Vector3(0, config.WinCountWidget.transform.position.y, config.WinCountWidget.transform.position.z),
                ParticleCount = config.ParticleCount,
                ReachedTargetCallback = OnParticleReachedTarget
            };

            if (config.SpawnAudioProvider != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(config.SpawnAudioProvider.GetAudioClip(), EAudioCategory.Effect);
            }

            config.ParticleAnimator.AnimateParticles(parameters);
        }

        /// <summary>
        /// Hands the new amount to the widget. The step does not finish here but waits for
        /// FinishedPointGain.
        /// </summary>
        private void OnParticleReachedTarget()
        {
            config.WinCountWidget.Victory(data.NewAmount);
        }

        private void PointGainFinished()
        {
            config.WinCountWidget.FinishedPointGain -= PointGainFinished;
            if (config.AudioProvider != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(config.AudioProvider.GetAudioClip(), EAudioCategory.Effect);
            }
            // The new state is applied only after the widget reports that the point gain is done.
            config.WinCountWidget.SetState(data.NewState, false);
            state = EStepStates.Finished;
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        /// <summary>
        /// Removing the handler stops a later FinishedPointGain from running PointGainFinished
        /// after the values below have been set.
        /// </summary>
        public bool Skip()
        {
            config.ParticleAnimator.Stop();
            config.WinCountWidget.FinishedPointGain -= PointGainFinished;
            config.WinCountWidget.SetState(data.NewState, true);
            config.WinCountWidget.SetCurrentPoints(data.NewAmount);
            return true;
        }
    }
}
