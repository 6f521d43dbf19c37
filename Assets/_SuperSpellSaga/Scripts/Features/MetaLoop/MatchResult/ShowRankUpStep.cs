/*
 * Shows a hero's rank changing from PreviousRank to NewRank. StartStep starts the widget's rank
 * animation and a Duration timer. UpdateStep reports Finished once the timer reaches zero,
 * whatever state the widget is in.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult
{
    public class ShowRankUpStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public MatchResultHeroRankWidget HeroRankWidget;
        }

        [Serializable]
        public struct Data
        {
            public int PreviousRank;
            public int NewRank;
        }

        private readonly Config config;
        private readonly Data data;
        private float remainingTime;

        public ShowRankUpStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            remainingTime = config.Duration;
            config.HeroRankWidget.AnimateRankChange(data.PreviousRank, data.NewRank);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            // For example, Duration 0.6 with 0.2 second frames gives Running, Running, then
            // Finished on the third update, because float rounding may leave a tiny positive
            // remainder.
            if (remainingTime > 0)
                return EStepStates.Running;
            return EStepStates.Finished;
        }

        /// <summary>
        /// Always accepted. The widget jumps to the final rank and its local scale is set back to
        /// one.
        /// </summary>
        public bool Skip()
        {
            config.HeroRankWidget.ShowRankChangeInstantly(data.PreviousRank, data.NewRank);
            config.HeroRankWidget.transform.localScale = Vector3.one;
            return true;
        }
    }
}
