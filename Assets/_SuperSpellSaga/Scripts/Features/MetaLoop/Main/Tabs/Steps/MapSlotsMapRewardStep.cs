/*
 * Spawns map slot widgets one after another for a list of slot ids, filling each with the player's
 * matching MapSlot from the game state. Execute runs as a coroutine from StartStep, and UpdateStep
 * reports the state it sets to Finished at the end. Ids with no matching MapSlot are logged and
 * passed over without a wait. Skip stops the coroutine and runs the same setup for every id with
 * no delays, so slots the coroutine already spawned are set and spawned again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Coroutines.api;
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Steps
{
    public class MapSlotsMapRewardStep : ISequenceStep
    {
        private static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ScreenSafeArea));

        private readonly ICoroutineHandler coroutineHandler;
        private readonly Config config;
        private readonly Data data;

        private EStepStates state;
        private Coroutine routine;

        public MapSlotsMapRewardStep(ICoroutineHandler coroutineHandler, Config config, Data data)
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
            if (routine != null)
            {
                coroutineHandler.StopCoroutine(routine);
            }

            // Follows the same rules as Execute: ids with no MapSlot are passed over, and widgets
            // are spawned only when access returns one.
            foreach (var slotId in data.UpdatedSlots)
            {
                var mapSlot = GetMapSlot(slotId);
                if (mapSlot == null)
                {
                    LOGGER.LogInfo("Slot {0} skipped because MapSlot does not exist.");
                    continue;
                }

                var slotComponent = config.WorldWidget.WorldLookUp.GetSlot(slotId);
                var widget        = slotComponent.WidgetAccessor.GetAccess(this);
                if (widget != null)
                {
                    widget.SetSlotData(mapSlot);
                    widget.Spawn();
                }

                slotComponent.WidgetAccessor.ReleaseAccess(this);
            }

            return true;
        }

        private IEnumerator Execute()
        {
            // Becomes true only when at least one widget was actually spawned; PostDelay depends
            // on it.
            var hasPlayedAnimation = false;
            foreach (var slotId in data.UpdatedSlots)
            {
                var mapSlot = GetMapSlot(slotId);
                if (mapSlot == null)
                {
                    LOGGER.LogInfo("Slot {0} skipped because MapSlot does not exist.");
                    continue;
                }

                var slotComponent = config.WorldWidget.WorldLookUp.GetSlot(slotId);
                var widget        = slotComponent.WidgetAccessor.GetAccess(this);
                if (widget != null)
                {
                    widget.SetSlotData(mapSlot);
                    widget.Spawn();

                    hasPlayedAnimation = true;
                }

                slotComponent.WidgetAccessor.ReleaseAccess(this);

                // Runs after every id that has a MapSlot, whether or not a widget came back; ids
                // passed over by continue get no wait.
                yield return new WaitForSeconds(config.DelayBetweenSlots);
            }

            // When nothing spawned, the step finishes without the PostDelay.
            if (hasPlayedAnimation)
            {
                yield return new WaitForSeconds(config.PostDelay);
            }

            state = EStepStates.Finished;
        }

        /// <summary>
        /// Linear search of the player's MapSlots, comparing each definition Id cast to int with
        /// slotId. The first match is returned, and null when none matches.
        /// </summary>
        private MapSlot GetMapSlot(int slotId)
        {
            foreach (var mapSlot in GlobalContext.GetModel<IGameState>().User.MapSlots)
            {
                if ((int)mapSlot.MapSlotDefinition.Id == slotId)
                {
                    return mapSlot;
                }
            }

            return null;
        }

        [Serializable]
        public class Config
        {
            public AreaWorldWidget WorldWidget;

            /// <summary>
            /// Seconds between consecutive slots that have a MapSlot.
            /// </summary>
            public float DelayBetweenSlots = 0.2f;
            /// <summary>
            /// Seconds added at the end only when at least one widget spawned.
            /// </summary>
            public float PostDelay = 1f;
        }

        [Serializable]
        public class Data
        {
            /// <summary>
            /// Slot ids handled in list order.
            /// </summary>
            public List<int> UpdatedSlots;
        }
    }
}
