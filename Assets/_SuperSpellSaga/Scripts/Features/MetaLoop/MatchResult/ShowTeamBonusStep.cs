/*
 * Animates the team bonus and the stage points together from their previous to their new values,
 * both using the same Duration and Ease. The step finishes after Duration plus EndDelay of frame
 * time has passed. Skip is always accepted and sets both widgets directly to their final values.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowTeamBonusStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public Ease Ease;
            public float EndDelay;
            public MatchResultTeamBonusWidget TeamBonusWidget;
            public MatchResultCurrencyWidget StagePointWidget;
        }

        [Serializable]
        public struct Data
        {
            public int PreviousStagePoints;
            public int NewStagePoints;
            public float PreviousTeamBonus;
            public float NewTeamBonus;
        }

        private readonly Config config;
        private readonly Data data;
        private float remainingTime;

        public ShowTeamBonusStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            // For example, Duration 0.8 and EndDelay 0.4 keep UpdateStep returning Running until
            // 1.2 seconds of deltas have been subtracted.
            remainingTime = config.Duration + config.EndDelay;
            config.TeamBonusWidget.AnimateChange(data.PreviousTeamBonus, data.NewTeamBonus,
                config.Duration, config.Ease);
            config.StagePointWidget.AnimateChange(data.PreviousStagePoints, data.NewStagePoints, config.Duration,
                config.Ease);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            if (remainingTime > 0)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        public bool Skip()
        {
            // Both tweens are stopped before the final values are set, so the explicit values are
            // what the widgets end on.
            config.TeamBonusWidget.StopChange();
            config.StagePointWidget.StopAnimation();
            config.StagePointWidget.SetAmount(data.NewStagePoints);
            config.TeamBonusWidget.SetBonus(data.NewTeamBonus);
            return true;
        }
    }
}
