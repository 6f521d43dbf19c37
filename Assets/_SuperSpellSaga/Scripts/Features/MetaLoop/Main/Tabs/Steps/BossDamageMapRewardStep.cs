/*
 * Scrolls the map to one area's boss and animates its damage value from the previous to the new
 * amount. StartStep runs Execute as a coroutine, and UpdateStep only reports the state that
 * Execute sets to Finished after writing the final damage. Skip stops the coroutine if one is
 * running, then writes the end result at once: Active boss state, new damage, and an instant
 * scroll. Skip returns true and does not change state itself.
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
    public class BossDamageMapRewardStep : ISequenceStep
    {
        private readonly ICoroutineHandler coroutineHandler;
        private readonly Config config;
        private readonly Data data;

        private EStepStates state;
        private Coroutine routine;

        public BossDamageMapRewardStep(ICoroutineHandler coroutineHandler, Config config, Data data)
        {
            this.coroutineHandler = coroutineHandler;
            this.config = config;
            this.data = data;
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

            var bossComponent = config.WorldWidget.WorldLookUp.GetBoss(data.AreaId);
            // Skip takes and releases its own widget access, separate from the coroutine's.
            var bossWidget    = bossComponent.WidgetAccessor.GetAccess(this);

            bossWidget.SetState(EMapBossStates.Active, true);
            bossWidget.SetBossDamage(data.NewBossDamage);
            
            bossComponent.WidgetAccessor.ReleaseAccess(this);

            config.WorldWidget.Scroller.ScrollToBoss(data.AreaId, UISystem.Helpers.ScrollParams.Instant());

            return true;
        }

        private IEnumerator Execute()
        {
            var bossComponent = config.WorldWidget.WorldLookUp.GetBoss(data.AreaId);
            var bossWidget = bossComponent.WidgetAccessor.GetAccess(this);

            // The scroll takes ScrollDuration, and the wait below uses the same value, so the
            // damage animation starts once the scroll is done.
            config.WorldWidget.Scroller.ScrollToBoss(data.AreaId, UISystem.Helpers.ScrollParams.Create(config.ScrollDuration));

            yield return new WaitForSeconds(config.ScrollDuration);

            // With PreviousBossDamage 0.2, NewBossDamage 0.6 and LerpDuration 1, the value written
            // half a second in is 0.4.
            for (float duration = 0; duration <= config.LerpDuration; duration += Time.deltaTime)
            {
                bossWidget.SetBossDamage(Mathf.Lerp(data.PreviousBossDamage, data.NewBossDamage, duration / config.LerpDuration));
                yield return null;
            }

            // The loop can end short of the target, so the exact new damage is written after it.
            bossWidget.SetBossDamage(data.NewBossDamage);
            bossWidget.SetBossDamage(data.NewBossDamage);
            
            bossComponent.WidgetAccessor.ReleaseAccess(this);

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
            /// Seconds for the damage value to move from previous to new.
            /// </summary>
            public float LerpDuration;
        }

        [Serializable]
        public class Data
        {
            public int AreaId;
            public float PreviousBossDamage;
            public float NewBossDamage;
        }
    }
}
