/*
 * Presents the stage points still needed for the next reward. The constructor already loads the
 * widget with the previous and current requirements. StartStep only makes it visible and starts a
 * timer of Duration plus EndDelay, and UpdateStep finishes when that timer runs out.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowStageRewardInfoStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public Ease Ease;
            public float EndDelay;
            public MatchResultStageRewardInfoWidget RemainingPointsWidget;
        }

        [Serializable]
        public struct Data
        {
            public int PreviousRequiredStagePoints;
            public int RequiredStagePoints;
        }

        private readonly Config config;
        private readonly Data data;
        private float remainingTime;

        public ShowStageRewardInfoStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
            // Done at construction rather than in StartStep, so the widget holds these values as
            // soon as the step is built, before it starts.
            config.RemainingPointsWidget.Initialize(data.PreviousRequiredStagePoints, data.RequiredStagePoints);
        }

        public void StartStep()
        {
            remainingTime = config.Duration + config.EndDelay;
            config.RemainingPointsWidget.SetVisible(true, false);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            if (remainingTime > 0)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        /// <summary>
        /// Always accepted. Only the widget's animation is stopped, and remainingTime keeps
        /// counting down as before.
        /// </summary>
        public bool Skip()
        {
            config.RemainingPointsWidget.StopAnimation();
            return true;
        }
    }
}
