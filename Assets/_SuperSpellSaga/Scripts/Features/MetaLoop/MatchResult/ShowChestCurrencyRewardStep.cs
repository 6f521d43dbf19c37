/*
 * Shows a currency reward dropping from a chest. StartStep resets the widget to the start amount
 * and passes OnDropReward to the caller's drop delegate, which invokes it when the drop happens.
 * That callback sends particles from the drop anchor to the widget. When they arrive,
 * OnReachedTarget plays the sounds and the count-up and arms a finishing timer. UpdateStep reports
 * Running until that timer exists and runs out, so the step never finishes by itself if either
 * callback is never invoked.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowChestCurrencyRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public Ease AddingEase;
            public ParticleAttractorAnimator ParticleAnimator;
            public MatchResultCurrencyWidget CurrencyWidget;
            public Transform DropAnchor;
            public AAudioProvider SpawnAudioProvider;
            public AAudioProvider ArriveAudioProvider;
            public int ParticleCount = 10;
            public float CountUpDuration = 0.2f;
            public float EndDelay = 0.5f;
        }

        public struct Data
        {
            public int StartAmount;
            public int EndAmount;
            public bool IsSkipable;
            public Action<Action> DropDelegate;
        }

        private readonly Config config;
        private readonly Data data;

        private Coroutine runningRoutine;
        /// <summary>
        /// Null means the particles have not arrived yet. UpdateStep only counts down once
        /// OnReachedTarget has set it.
        /// </summary>
        private float? remainingTime;

        public ShowChestCurrencyRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            // Cleared so that a restarted step waits for a new arrival instead of reusing an
            // earlier countdown.
            remainingTime = null;
            config.CurrencyWidget.SetAmount(data.StartAmount);
            config.CurrencyWidget.SetVisible(true, false);
            // The delegate decides when the drop happens. It may call OnDropReward at once or
            // later; until then UpdateStep keeps returning Running.
            data.DropDelegate(OnDropReward);
        }

        private void OnDropReward()
        {
            var parameters = new ParticleAttractorAnimator.Parameters
            {
                SpawnPosition = config.DropAnchor.position,
                ParticleCount = config.ParticleCount,
                TargetPosition = config.CurrencyWidget.CurrencyAnchor.position,
                ReachedTargetCallback = OnReachedTarget
            };
            config.ParticleAnimator.AnimateParticles(parameters);
            if (config.SpawnAudioProvider != null)
                GlobalContext.GetService<AudioPlayerService>()
                    .PlaySound(config.SpawnAudioProvider.GetAudioClip(), EAudioCategory.Effect);
        }

        private void OnReachedTarget()
        {
            if (config.ArriveAudioProvider != null)
                GlobalContext.GetService<AudioPlayerService>()
                    .PlaySound(config.ArriveAudioProvider.GetAudioClip(), EAudioCategory.Effect);
            config.CurrencyWidget.AnimateChange(data.StartAmount, data.EndAmount, config.CountUpDuration,
                config.AddingEase);
            // Count-up time plus a pause. With the defaults, 0.2 + 0.5 gives 0.7 seconds of deltas
            // before UpdateStep returns Finished.
            remainingTime = config.CountUpDuration + config.EndDelay;
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            if (remainingTime != null)
            {
                remainingTime -= deltaTime;
                if (remainingTime <= 0)
                    return EStepStates.Finished;
            }

            return EStepStates.Running;
        }

        public bool Skip()
        {
            // Only a skipable step reacts. It stops the particles, shows the widget and jumps
            // straight to the end amount. Otherwise nothing changes and false is returned.
            if (data.IsSkipable)
            {
                config.ParticleAnimator.Stop();
                config.CurrencyWidget.SetVisible(true, true);
                config.CurrencyWidget.SetAmount(data.EndAmount);
                return true;
            }

            return false;
        }
    }
}
