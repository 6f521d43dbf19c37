/*
 * Defeat-screen step that animates the hero rank going from PreviousRank to NewRank. It shows the
 * rank widget at start, waits Config.Delay seconds, starts the rank animation once, and then
 * counts down Config.Duration before it reports Finished. Skip puts the rank straight at its final
 * value.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Defeat;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Victory
{
    public class ShowRankDownStep : BaseDefeatStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public float Delay;
        }
        
        [Serializable]
        public struct Data
        {
            public int PreviousRank;
            public int NewRank;
        }

        private readonly Config config;
        private readonly Data data;
        /// <summary>
        /// The countdown only starts once the delay has run out. With Delay 1 and Duration 1.5, the
        /// step ends about 2.5 seconds after StartStep.
        /// </summary>
        private float remainingTime;
        private float delay;
        private bool hasPlayed = false;
        
        public ShowRankDownStep(PvPDefeatComponentRefs components, Config config, Data data) : base(components)
        {
            this.config = config;
            this.data = data;
        }

        public override void StartStep()
        {
            // Every timer and flag is reset here, so the same instance can be started again.
            hasPlayed = false;
            remainingTime = config.Duration;
            delay = config.Delay;
            components.HeroRankWidget.SetVisible(true);
        }

        public override EStepStates UpdateStep(float deltaTime)
        {
            delay -= deltaTime;
            if (delay <= 0)
            {
                if (!hasPlayed)
                {
                    components.HeroRankWidget.AnimateRankChange(data.PreviousRank, data.NewRank);
                    hasPlayed = true;
                }
                remainingTime -= deltaTime;
            }
            // This check does not depend on the delay. With Duration 0 or less, the step finishes
            // on its first update without starting the rank animation.
            return remainingTime <= 0 ? EStepStates.Finished : EStepStates.Running;
        }
        
        public override bool Skip()
        {
            // The scale is set back to one as well, in case the skipped animation had left the
            // widget part-way through a scale change.
            components.HeroRankWidget.ShowRankChangeInstantly(data.PreviousRank, data.NewRank);
            components.HeroRankWidget.transform.localScale = UnityEngine.Vector3.one;
            return true;
        }
    }
}
