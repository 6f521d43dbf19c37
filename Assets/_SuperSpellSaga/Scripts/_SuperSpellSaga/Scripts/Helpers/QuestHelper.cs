/*
 * Queries over the linked chain of area definitions and the player's map slots. Areas are reached
 * from the game database's FirstArea by following NextArea, GetArea walks that chain by index, and
 * ActiveArea reads the current index from the map progress service. GetQuestSlots matches each
 * stage's slot definitions against runtime MapSlot objects by Id and keeps the slots whose active
 * reward has a QUEST condition.
 */
using System.Collections.Generic;
using System.Linq;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using GameUtilities.Communication;
using Registries = GameUtilities.Communication.Registries;
using JetBrains.Annotations;

namespace _SuperSpellSaga.Scripts.Helpers
{
    public static class QuestHelper
    {
        public static int ActiveArea => Registries.impl.GlobalContext.GetService<MapProgressService>().GetCurrentAreaIndex();

        [NotNull]
        public static List<MapSlot> GetQuestSlots(
            AreaDefinition areaDefinition = null,
            List<MapSlot> mapSlots = null)
        {
            List<AreaDefinition> areaDefinitions;
            // Null arguments widen the search: no area means every area in the chain, and no slot
            // list means the current user's map slots.
            if (areaDefinition == null)
                areaDefinitions = GetAreas();
            else
            {
                areaDefinitions = new List<AreaDefinition>();
                areaDefinitions.Add(areaDefinition);
            }

            if (mapSlots == null)
                mapSlots = Registries.impl.GlobalContext.GetModel<IGameState>().User.MapSlots;

            // A set, so a slot reached through more than one definition is returned once; list
            // order follows the set's enumeration, not area order.
            var resultQuestSlots = new HashSet<MapSlot>();
            foreach (var area in areaDefinitions)
            {
                foreach (var stageDefinition in area.Stages)
                {
                    foreach (var stageMapSlotDefinition in stageDefinition.MapSlots)
                    {
                        // Find takes the first slot whose definition Id matches. Definitions with
                        // no slot or no active reward are skipped.
                        var slot = mapSlots.Find(x => x.MapSlotDefinition.Id == stageMapSlotDefinition.Id);

                        if (slot == null)
                            continue;

                        if (slot.ActiveMapReward == null)
                            continue;

                        if (slot.ActiveMapReward.RewardDefinition.ConditionType == EConditionType.QUEST)
                            resultQuestSlots.Add(slot);
                    }
                }
            }

            return resultQuestSlots.ToList();
        }

        /// <summary>
        /// Returns the first slot whose definition Id matches; resultSlot stays null when it
        /// returns false.
        /// </summary>
        public static bool TryFindMapSlot(MapSlotDefinition targetSlotDefinition,
                                          List<MapSlot> slots,
                                          out MapSlot resultSlot)
        {
            resultSlot = null;

            foreach (var slot in slots)
            {
                if (slot.MapSlotDefinition.Id != targetSlotDefinition.Id)
                    continue;

                resultSlot = slot;
                return true;
            }

            return false;
        }

        public static AreaDefinition GetCurrentArea()
        {
            return GetArea(ActiveArea);
        }

        public static AreaDefinition GetArea(int areaNumber)
        {
            AreaDefinition currentAreaDefinition =
                Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;

            // Advances one link per step from FirstArea and stops at the last area if the chain is
            // shorter. Index 2 gives FirstArea.NextArea.NextArea, but with only two areas it gives
            // the second; zero or negative gives FirstArea.
            for (int i = areaNumber - 1; i >= 0; i -= 1)
            {
                if (currentAreaDefinition.NextArea != null)
                    currentAreaDefinition = currentAreaDefinition.NextArea;
            }

            return currentAreaDefinition;
        }

        public static List<AreaDefinition> GetAreas()
        {
            var areaDefinitions = new List<AreaDefinition>();
            var iterator = Registries.impl.GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;

            // Collects areas in chain order until NextArea is null.
            while (iterator != null)
            {
                areaDefinitions.Add(iterator);
                iterator = iterator.NextArea;
            }

            return areaDefinitions;
        }
    }
}
