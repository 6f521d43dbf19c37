/*
 * Plays the win-count reward collection for a fixed time. StartStep sets the points and cooldown
 * and triggers CollectReward, and UpdateStep counts Duration down by each frame's delta. The
 * cooldown is 86400 minus the time passed, so 600 passed gives 86000.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class WinCountRewardCollectMapRewardStep : ISequenceStep
    {
        [Serializable]
        public class Config
        {
            public float Duration;
            public WinCountRewardWidget Widget;
        }

        [Serializable]
        public class Data
        {
            public int WinCountTimePassed;
            public int WinCountPoints;
        }

        private readonly Config config;
        private readonly Data data;

        private float remainingTime;

        public WinCountRewardCollectMapRewardStep(Config config, Data data)
        {
            this.config = config;
            this.data = data;
        }

        public void StartStep()
        {
            remainingTime = config.Duration;
            config.Widget.SetCurrentPoints(data.WinCountPoints);
            config.Widget.SetCooldown(86400 - data.WinCountTimePassed);
            config.Widget.CollectReward();
        }

        /// <summary>
        /// Finishes once the remaining time is zero or less. Duration 1 with deltas of 0.4 stays
        /// Running for two updates and finishes on the third, and Duration 0 finishes on the first.
        /// </summary>
        public EStepStates UpdateStep(float deltaTime)
        {
            remainingTime -= deltaTime;
            return remainingTime > 0 ? EStepStates.Running : EStepStates.Finished;
        }

        /// <summary>
        /// Re-applies the points and cooldown without calling CollectReward.
        /// </summary>
        public bool Skip()
        {
            config.Widget.SetCurrentPoints(data.WinCountPoints);
            config.Widget.SetCooldown(86400 - data.WinCountTimePassed);
            return true;
        }
    }
}
