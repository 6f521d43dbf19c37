/*
 * Plays a timed transfer from the hero rank widget into the stage point counter. StartStep starts
 * both animations over the same Duration and sets a timer of Duration plus EndDelay. UpdateStep
 * finishes once that timer is used up. Skip always succeeds: it halts both animations and sets the
 * stage points to their new value.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using DG.Tweening;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowHeroRankBonusStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public Ease Ease;
            public float EndDelay;
            public MatchResultHeroRankWidget HeroRankWidget;
            public MatchResultCurrencyWidget StagePointsWidget;
        }

        [Serializable]
        public struct Data
        {
            public int PreviousStagePoints;
            public int NewStagePoints;
        }

        private readonly Config config;
        private readonly Data data;
        private float remainingTime;

        public ShowHeroRankBonusStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            remainingTime = config.Duration + config.EndDelay;
            config.HeroRankWidget.AnimateConsumption(config.Duration);
            config.StagePointsWidget.AnimateChange(data.PreviousStagePoints, data.NewStagePoints, config.Duration,
                config.Ease);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            // For example, Duration 1 and EndDelay 0.5 give 1.5 seconds, about 90 updates at 60
            // fps. A total of zero or less finishes on the first update.
            if (remainingTime > 0)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            // Skip does not touch remainingTime, so the step still finishes through UpdateStep's
            // countdown.
            config.HeroRankWidget.StopConsumption();
            config.StagePointsWidget.StopAnimation();
            config.StagePointsWidget.SetAmount(data.NewStagePoints);
            return true;
        }
    }
}
