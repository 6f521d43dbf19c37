/*
 * Counts down the remaining time of each map slot's active quest. A repeating timer drives it, and
 * so does the application regaining focus. Elapsed time is measured from lastUpdateTime, which
 * advances only by whole seconds. When a quest reaches zero, it is clamped there and its slot is
 * announced through MapSlotUpdatedSignal.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Command
{
    public class UpdateMapSlotsCommand : ICommand, ICommand<bool>
    {
        /// <summary>
        /// Null until the first update that finds a user; until then each call uses a fixed
        /// one-second delta.
        /// </summary>
        private DateTime? lastUpdateTime;
        
        public void Execute(bool hasFocus)
        {
            if (hasFocus)
            {
                var deltaSinceLastUpdate = GetDeltaSinceLastUpdate();
                UpdateSlots(deltaSinceLastUpdate);
            }
        }

        public void Execute()
        {
            var deltaSinceLastUpdate = GetDeltaSinceLastUpdate();
            UpdateSlots(deltaSinceLastUpdate);
        }

        private TimeSpan GetDeltaSinceLastUpdate()
        {
            return lastUpdateTime != null ? new TimeSpan(DateTime.Now.Ticks - lastUpdateTime.Value.Ticks) : new TimeSpan(0, 0, 1);
        }

        private void UpdateSlots(TimeSpan timeSinceLastUpdate)
        {
            if (timeSinceLastUpdate.TotalSeconds <= 0)
            {
                return;
            }
            
            var user = GlobalContext.GetModel<IGameState>().User;
            // Once lastUpdateTime is set, returning here leaves it in place, so time that passes
            // without a user is applied later.
            if (user == null)
            {
                return;
            }

            // If the last update was at 10.0 s and the time is now 12.7 s, seconds is 2 and
            // lastUpdateTime becomes 12.0 s, so 0.7 s carries over. A 0.4 s delta gives 0 and
            // changes nothing.
            var seconds = Mathf.FloorToInt((float)timeSinceLastUpdate.TotalSeconds);

            if (lastUpdateTime.HasValue)
            {
                lastUpdateTime = lastUpdateTime.Value.AddSeconds(seconds);
            }
            else
            {
                lastUpdateTime = DateTime.Now;
            }
            
            foreach (var mapSlot in user.MapSlots)
            {
                if(mapSlot.HasActiveMapReward() && mapSlot.ActiveMapReward.TimeLeft > 0)
                {
                    //Updating the active only because things will get crazy when two map slots try to influence each other
                    mapSlot.ActiveMapReward.TimeLeft -= seconds;
                    if (mapSlot.ActiveMapReward.TimeLeft <= 0)
                    {
                        mapSlot.ActiveMapReward.TimeLeft = 0;
                        
                        GlobalContext.GetSignal<MapSlotUpdatedSignal>().Dispatch(mapSlot);
                    }
                }
            }
        }
    }
}
