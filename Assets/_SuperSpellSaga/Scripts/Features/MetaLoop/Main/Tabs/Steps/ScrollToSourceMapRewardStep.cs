/*
 * Scrolls the map to a world position taken from a position getter, eased over a set duration.
 * StartStep starts the scroll with a finished callback, and that callback is the only place state
 * becomes Finished. Skip reads the position again and jumps to it instantly; it returns true and
 * does not touch state.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using DG.Tweening;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class ScrollToSourceMapRewardStep : ISequenceStep
    {
        private readonly Config config;
        private readonly MapRewardStepPositionGetter positionGetter;
        private EStepStates state;

        public ScrollToSourceMapRewardStep(Config config, MapRewardStepPositionGetter positionGetter)
        {
            this.config = config;
            this.positionGetter = positionGetter;
        }

        public void StartStep()
        {
            state = EStepStates.Running;

            // The position is read once at start and cast to Vector2 for the scroller.
            var targetPosition = (Vector2)positionGetter.GetPosition();
            var scrollParams = ScrollParams.Create(config.Duration, config.ScrollEase);
            // If the scroller never invokes this callback, the step keeps reporting Running.
            scrollParams.FinishedCallback = OnScrollingFinished;
            config.Widget.Scroller.ScrollToWorldPosition(targetPosition, scrollParams);
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        public bool Skip()
        {
            // The position is read again here, so the result follows the getter at the time of
            // skipping.
            config.Widget.Scroller.ScrollToWorldPosition((Vector2)positionGetter.GetPosition(), ScrollParams.Instant());

            return true;
        }

        private void OnScrollingFinished()
        {
            state = EStepStates.Finished;
        }

        [Serializable]
        public class Config
        {
            public AreaWorldWidget Widget;

            /// <summary>
            /// Seconds for the eased scroll.
            /// </summary>
            public float Duration = 1.0f;
            /// <summary>
            /// Easing curve passed to ScrollParams; the default is linear.
            /// </summary>
            public Ease ScrollEase = Ease.Linear;
        }
    }
}
