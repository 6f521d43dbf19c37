/*
 * Scrolls the map to one area's boss and plays its unlock by moving the boss widget from Locked to
 * Active. StartStep runs Execute as a coroutine, and UpdateStep reports the state that Execute
 * sets to Finished after AnimationDuration. Skip stops the coroutine if one is running, sets the
 * boss Active, and scrolls to it instantly. Skip returns true and does not change state itself.
 */
using System;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using GameUtilities.Coroutines.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class BossFightUnlockMapRewardStep : ISequenceStep
    {
        private readonly ICoroutineHandler coroutineHandler;
        private readonly Config config;
        private readonly int areaId;

        private EStepStates state;
        private Coroutine routine;

        public BossFightUnlockMapRewardStep(ICoroutineHandler coroutineHandler, Config config, int areaId)
        {
            this.coroutineHandler = coroutineHandler;
            this.config = config;
            this.areaId = areaId;
        }

        public void StartStep()
        {
            state = EStepStates.Running;
            routine = coroutineHandler.StartCoroutine(Execute());
        }

        public EStepStates UpdateStep(float deltaTime)
        {
            return state;
        }

        public bool Skip()
        {
            // routine is null before StartStep and after an earlier Skip, so both cases are passed
            // over.
            if (routine != null)
            {
                coroutineHandler.StopCoroutine(routine);
                routine = null;
            }

            var bossComponent = config.WorldWidget.WorldLookUp.GetBoss(areaId);
            var bossWidget = bossComponent.WidgetAccessor.GetAccess(this);
            bossWidget.SetState(EMapBossStates.Active, true);
            bossComponent.WidgetAccessor.ReleaseAccess(this);

            config.WorldWidget.Scroller.ScrollToBoss(areaId, UISystem.Helpers.ScrollParams.Instant());

            return true;
        }

        private IEnumerator Execute()
        {
            var bossComponent = config.WorldWidget.WorldLookUp.GetBoss(areaId);
            var bossWidget = bossComponent.WidgetAccessor.GetAccess(this);

            config.WorldWidget.Scroller.ScrollToBoss(areaId, UISystem.Helpers.ScrollParams.Create(config.ScrollDuration));

            // Waits exactly as long as the scroll, so the unlock starts once the boss is in view.
            yield return new WaitForSeconds(config.ScrollDuration);

            // Locked is set first and Active one frame later, so the two changes land on separate
            // frames; the second call passes false where the first passed true.
            bossWidget.SetState(EMapBossStates.Locked, true);
                
            yield return null;

            bossWidget.SetState(EMapBossStates.Active, false);

            // Access is released before the AnimationDuration wait, so that wait only holds the
            // sequence.
            bossComponent.WidgetAccessor.ReleaseAccess(this);

            // The step stays Running until this wait ends.
            yield return new WaitForSeconds(config.AnimationDuration);

            state = EStepStates.Finished;
        }

        [Serializable]
        public class Config
        {
            public AreaWorldWidget WorldWidget;
            /// <summary>
            /// Seconds for the scroll and for the wait that follows it.
            /// </summary>
            public float ScrollDuration;
            /// <summary>
            /// Seconds the sequence waits after the boss is set Active.
            /// </summary>
            public float AnimationDuration;
        }
    }
}
