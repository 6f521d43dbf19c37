/*
 * Plays the stage-point change for one map stage as a sequence step. It takes the stage's widget
 * through its ReferenceAccessor, with the step as anchor, and shows the previous points. On a win,
 * particles fly from the source to the stage. On a loss, a lose particle plays at the source and a
 * timer runs. Both paths reach OnReachedTarget, which animates the points, and the animation
 * callback marks the step finished and releases the widget. Skip jumps straight to the final
 * points and releases the widget too.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class StagePointMapRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public ParticleSystem LoseParticle;
            public ParticleAttractorAnimator ParticleAnimator;
            public AAudioProvider spawnAudio;
            public AAudioProvider reachedTargetAudio;
            public AreaWorldWidget WorldWidget;

            public int ParticleCount = 10;
        }

        [Serializable]
        public class Data
        {
            public int StageId;
            public MapRewardStepPositionGetter SourcePositionGetter;
            public int PreviousStagePoints;
            public int NewStagePoints;
            public bool IsLoss;
        }

        private readonly Config config;
        private readonly Data data;

        private EStepStates state;
        private MapStageWidget stageWidget;
        /// <summary>
        /// Set only on the loss path, so Skip removes a timer only when one was created.
        /// </summary>
        private TimerHandle timer;

        /// <summary>
        /// True when IsLoss is set and the user's current stage id differs from this step's stage,
        /// and then the points end at 0. For example, with IsLoss, StageId 7 and a current stage of
        /// 6 the points end at 0, while a current stage of 7 ends at NewStagePoints.
        /// </summary>
        private bool IsStageLoss => data.IsLoss && GlobalContext.GetModel<IGameState>().User.StageDefinitionId.Value != data.StageId;

        public StagePointMapRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            state = EStepStates.Running;

            var mapStageComponent = config.WorldWidget.WorldLookUp.GetStage(data.StageId);
            stageWidget = mapStageComponent.WidgetAccessor.GetAccess(this);
            stageWidget.SetState(EMapStageStates.Active);
            stageWidget.SetCurrentStagePoints(data.PreviousStagePoints);
            if (!data.IsLoss)
            {
                config.ParticleAnimator.AnimateParticles(new ParticleAttractorAnimator.Parameters
                {
                    SpawnPosition = data.SourcePositionGetter.GetPosition(),
                    TargetPosition = stageWidget.transform.position,
                    ParticleCount = config.ParticleCount,
                    ReachedTargetCallback = OnReachedTarget
                });

                if (config.spawnAudio != null)
                {
                    GlobalContext.GetService<AudioPlayerService>().PlaySound(config.spawnAudio.GetAudioClip(), EAudioCategory.Effect);
                }
            }
            else
            {
                // The timer lasts the lose particle's main duration, so OnReachedTarget fires once
                // that effect has run its length rather than on a particle arrival.
                timer = GlobalContext.GetService<TimerService>().AddTimer(OnReachedTarget, config.LoseParticle.main.duration);
                config.LoseParticle.transform.position = data.SourcePositionGetter.GetPosition();
                config.LoseParticle.Play();
            }
        }

        /// <summary>
        /// The shared end of both paths. It passes IsLoss to the widget and animates from the
        /// previous points to the final value.
        /// </summary>
        private void OnReachedTarget()
        {
            stageWidget.AnimateStagePoints(data.IsLoss, data.PreviousStagePoints, IsStageLoss ? 0 : data.NewStagePoints, OnStagePointAnimationFinished);
            if (config.reachedTargetAudio != null)
            {
                GlobalContext.GetService<AudioPlayerService>().PlaySound(config.reachedTargetAudio.GetAudioClip(), EAudioCategory.Effect);
            }
        }

        private void OnStagePointAnimationFinished()
        {
            state = EStepStates.Finished;
            stageWidget.SetCurrentStagePoints(IsStageLoss ? 0 : data.NewStagePoints);
            // Looks the stage up again and releases this step's anchor, so the accessor can let
            // the widget go once no other anchor holds it.
            config.WorldWidget.WorldLookUp.GetStage(data.StageId).WidgetAccessor.ReleaseAccess(this);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        /// <summary>
        /// Skip can run before StartStep, so it takes the widget when none is held yet. Taking
        /// access twice with the same anchor records it only once, so the single ReleaseAccess
        /// below drops the anchor.
        /// </summary>
        public bool Skip()
        {
            if (timer != null)
            {
                GlobalContext.GetService<TimerService>().RemoveTimer(timer);
            }

            var mapStageComponent = config.WorldWidget.WorldLookUp.GetStage(data.StageId);
            if (stageWidget == null)
            {
                stageWidget = mapStageComponent.WidgetAccessor.GetAccess(this);
            }

            stageWidget.SetState(EMapStageStates.Active);
            // Skip shows the same final points the animation would have reached, 0 where
            // IsStageLoss holds.
            stageWidget.SetCurrentStagePoints(IsStageLoss ? 0 : data.NewStagePoints);
            mapStageComponent.WidgetAccessor.ReleaseAccess(this);
            config.ParticleAnimator.Stop();
            return true;
        }
    }
}
