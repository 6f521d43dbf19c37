/*
 * Finds the user's map slots outside a given area whose active reward is a quest in the Finished
 * state. The count method and the collect method both loop over the user's MapSlots from the
 * IGameState model with the same filter, so the count equals the number of slots the collector
 * would add.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services
{
    public class QuestService : IService
    {
        public int GetCollectableQuestCount(int currentAreaId)
        {
            var count = 0;

            var gameState = GlobalContext.GetModel<IGameState>();
            var user = gameState.User;
            var mapSlotsList = user.MapSlots;
            foreach (var slot in mapSlotsList)
            {
                // Slots in the given area are skipped; only slots in other areas are counted.
                if (slot.AreaId != currentAreaId
                    && IsCollectableQuest(slot))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it first, so earlier entries stay.
        /// </summary>
        public void GetCollectableQuests(int currentAreaId, List<MapSlot> container)
        {
            var gameState = GlobalContext.GetModel<IGameState>();
            var user = gameState.User;
            var mapSlotsList = user.MapSlots;
            foreach (var slot in mapSlotsList)
            {
                if (slot.AreaId != currentAreaId && IsCollectableQuest(slot))
                {
                    container.Add(slot);
                }
            }
        }

        /// <summary>
        /// The &amp;&amp; checks stop at the first false one, so the reward's definition and state
        /// are read only after HasActiveMapReward is true.
        /// </summary>
        public bool IsCollectableQuest(MapSlot slot)
        {
            return slot.HasActiveMapReward()
                    && slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST
                    && slot.ActiveMapReward.GetState() == MapReward.ERewardStates.Finished;
        }
    }
}
