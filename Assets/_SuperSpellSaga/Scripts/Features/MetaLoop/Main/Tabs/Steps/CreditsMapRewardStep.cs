/*
 * A timed sequence step that flies particles from a map source position to a target position. It
 * plays an optional sound at spawn and another when the animator reports arrival. StartStep
 * samples both positions, launches the animation and arms a countdown. UpdateStep reports Running
 * until Config.Duration has elapsed, independent of when particles actually arrive. Skip stops the
 * particle animator and reports success.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class CreditsMapRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public ParticleAttractorAnimator ParticleAnimator;
            public int ParticleCount = 10;
            public float Duration = 2.0f;
            [FormerlySerializedAs("spawnAudio")]
            public AAudioProvider SpawnAudio;
            public AAudioProvider ArriveAudio;
        }

        [Serializable]
        public class Data
        {
            public MapRewardStepPositionGetter SourcePositionGetter;
            public Func<Vector2> TargetPositionGetter;
        }

        private readonly Data data;
        private readonly Config config;

        private float remainingTime;

        public CreditsMapRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            ParticleAttractorAnimator.Parameters animationParameters = new ParticleAttractorAnimator.Parameters();
            // Both positions are read once here, so later movement of the source or target is not
            // followed.
            animationParameters.SpawnPosition = data.SourcePositionGetter.GetPosition();
            animationParameters.TargetPosition = data.TargetPositionGetter();
            animationParameters.ParticleCount = config.ParticleCount;
            animationParameters.ReachedTargetCallback += OnReachedTarget;
            config.ParticleAnimator.AnimateParticles(animationParameters);

            if (config.SpawnAudio != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(config.SpawnAudio.GetAudioClip(), EAudioCategory.Effect);
            }

            // Duration alone decides when the step ends: with Duration 2 and 0.5 s frames,
            // remainingTime goes 1.5, 1.0, 0.5, 0.0, and the fourth update returns Finished.
            remainingTime = config.Duration;
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            return remainingTime > 0.0f ? EStepStates.Running : EStepStates.Finished;
        }

        public bool Skip()
        {
            // Skip leaves remainingTime untouched; it only halts the particles and returns true.
            config.ParticleAnimator.Stop();
            return true;
        }

        private void OnReachedTarget()
        {
            if (config.ArriveAudio != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(config.ArriveAudio.GetAudioClip(), EAudioCategory.Effect);
            }
        }
    }
}
