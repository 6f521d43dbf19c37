/*
 * Defeat-screen step that counts the stage points widget from OldPoints to NewPoints. It shows the
 * widget at OldPoints, waits Config.Delay seconds, then starts a single linear tween lasting
 * Config.Duration. The step's own countdown uses the same Duration, so it reports Finished about
 * when the tween ends. Skip sets NewPoints directly and resets the widget scale.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.PvP.Steps.Defeat;
using DG.Tweening;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.Sequencing.Steps
{
    public class ShowLoseStagePointsStep : BaseDefeatStep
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
            public int OldPoints;
            public int NewPoints;
        }

        private readonly Config config;
        private readonly Data data;
        private float remainingTime;
        private float delay;
        /// <summary>
        /// Keeps the tween to a single start, however many updates follow the delay.
        /// </summary>
        private bool hasPlayed = false;

        public ShowLoseStagePointsStep(PvPDefeatComponentRefs components, Config config, Data data) : base(components)
        {
            this.config = config;
            this.data = data;
        }

        public override void StartStep()
        {
            hasPlayed = false;
            remainingTime = config.Duration;
            delay = config.Delay;
            // The amount is set at start so the widget shows the starting value during the delay.
            components.StagePointsWidget.SetVisible(true);
            components.StagePointsWidget.SetAmount(data.OldPoints);
        }
        
        public override EStepStates UpdateStep(float deltaTime)
        {
            delay -= deltaTime;
            if (delay <= 0)
            {
                if (!hasPlayed)
                {
                    // The tween length equals Config.Duration. With the sequencer defaults, the
                    // count from 0 to -30 runs over 1 second after a 0.4-second delay.
                    components.StagePointsWidget.AnimateChange(data.OldPoints, data.NewPoints, config.Duration, Ease.Linear);
                    hasPlayed = true;
                }
                remainingTime -= deltaTime;
            }
            // With Duration 0 or less, the step finishes on its first update, before the tween has
            // started.
            return remainingTime <= 0 ? EStepStates.Finished : EStepStates.Running;
        }
        
        public override bool Skip()
        {
            components.StagePointsWidget.SetAmount(data.NewPoints);
            components.StagePointsWidget.transform.localScale = UnityEngine.Vector3.one;
            return true;
        }
    }
}
