/*
 * Answers map-progress questions by walking the area chain from the database's FirstArea through
 * each NextArea and comparing against the area and stage ids stored on the user. Area lookups and
 * indices come from that linked walk, and stage lookups come from each area's Stages list. The
 * user's position is read from the IGameState model on every call, so results follow the latest
 * state. Area indices and stage numbers start at 1.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Helper;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;

namespace Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Services
{
    public class MapProgressService : IService
    {
        private readonly List<AreaDefinition> areas;

        /// <summary>
        /// Returns a new list in chain order; an empty chain gives an empty list.
        /// </summary>
        public List<AreaDefinition> GetAreas()
        {
            var list = new List<AreaDefinition>();
            for (var areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
                areaDefinition != null;
                areaDefinition = areaDefinition.NextArea)
            {
                list.Add(areaDefinition);
            }

            return list;
        }

        public int GetCurrentAreaId()
        {
            var model = GlobalContext.GetModel<IGameState>();
            var user = model.User;
            return user.AreaDefinitionId.Value;
        }

        /// <summary>
        /// Returns null when no area in the chain has the id.
        /// </summary>
        public AreaDefinition GetAreaDefinition(int areaId)
        {
            var areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
            while ((areaDefinition != null) && (areaDefinition.Id != areaId))
            {
                areaDefinition = areaDefinition.NextArea;
            }

            return areaDefinition;
        }

        /// <summary>
        /// An area counts as unlocked when it sits at or before the user's current area in the
        /// chain. An unknown id gets an index one past the chain's end, so it stays locked unless
        /// the current area id is unknown too.
        /// </summary>
        public bool IsAreaUnlocked(int areaId)
        {
            return GetAreaIndex(areaId) <= GetCurrentAreaIndex();
        }

        public StageDefinition GetStageDefinition(int areaId, int stageId)
        {
            var areaDefinition = GetAreaDefinition(areaId);
            if (areaDefinition != null)
            {
                // List.Find returns null when no stage has the id.
                return areaDefinition.Stages.Find(stage => stage.Id == stageId);
            }

            return null;
        }

        public AreaDefinition GetCurrentArea()
        {
            var currentAreaId = GetCurrentAreaId();
            return GetAreaDefinition(currentAreaId);
        }

        public int GetCurrentStageId()
        {
            var model = GlobalContext.GetModel<IGameState>();
            var user = model.User;
            return user.StageDefinitionId.Value;
        }

        public int GetCurrentStagePoints()
        {
            var model = GlobalContext.GetModel<IGameState>();
            var user = model.User;
            return user.StagePoints;
        }

        /// <summary>
        /// Null when the current area is not in the chain or has no stage with the current stage
        /// id.
        /// </summary>
        public StageDefinition GetCurrentStage()
        {
            var currentStageId = GetCurrentStageId();
            var area = GetCurrentArea();
            if (area != null)
            {
                return area.Stages.Find(stage => stage.Id == currentStageId);
            }

            return null;
        }

        public int GetCurrentAreaIndex()
        {
            var model = GlobalContext.GetModel<IGameState>();
            return GetAreaIndex(model.User.AreaDefinitionId.Value);
        }

        /// <summary>
        /// Counts the links before the matching area, then adds one. With the chain A(id 7) → B(id
        /// 3) → C(id 9), GetAreaIndex(3) steps past A once and returns 2. An id that is not in the
        /// chain walks to the end and returns the chain length plus one, here 4.
        /// </summary>
        public int GetAreaIndex(int areaId)
        {
            var areaDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
            var result = 0;
            while ((areaDefinition != null) && (areaDefinition.Id != areaId))
            {
                result++;
                areaDefinition = areaDefinition.NextArea;
            }

            return result + 1;
        }

        /// <summary>
        /// Finds the area through the database's GetAreaDefinition instead of walking the chain.
        /// Returns the stage's 1-based position in Stages, or -1 when the stage is not in that
        /// area.
        /// </summary>
        public int GetStageNumber(int areaId, int stageId)
        {
            var definition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(areaId);
            for (var index = 0; index < definition.Stages.Count; index++)
            {
                if (definition.Stages[index].Id == stageId) return index + 1;
            }

            return -1;
        }

        /// <summary>
        /// Scans every stage of every area in chain order. Returns the id of the first area with a
        /// stage whose MapSlots contain the slot, or -1 when none do.
        /// </summary>
        public int GetAreaIdOfMapSlot(MapSlotDefinition slot)
        {
            for (var chapterDefinition = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
                chapterDefinition != null;
                chapterDefinition = chapterDefinition.NextArea)
            {
                var stages = chapterDefinition.Stages;
                foreach (var stageDefinition in stages)
                {
                    if (stageDefinition.MapSlots.Contains(slot))
                    {
                        return chapterDefinition.Id;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Only the current area's stages are searched. Returns false as soon as a slot with the
        /// target id is found in the current stage or an earlier one. Returns true only when the id
        /// was found and every occurrence lies in a later stage, and false when it was not found at
        /// all.
        /// </summary>
        public bool IsFutureSlot(int currentAreaId, int currentStageId, int targetSlotId)
        {
            var foundReward = false;
            var database = GlobalContext.GetModel<GameDatabaseModel>().Database;
            var stages = database.GetAreaDefinition(currentAreaId).Stages;
            foreach (var stageDefinition in stages)
            {
                foreach (var mapSlotDefinition in stageDefinition.MapSlots)
                {
                    if (mapSlotDefinition.Id != targetSlotId)
                        continue;

                    foundReward = true;

                    var futureStage = IsFutureStage(currentAreaId, currentStageId, stageDefinition.Id);
                    if (futureStage == false)
                        return false;
                }
            }

            return foundReward;
        }

        /// <summary>
        /// Returns false unless the current stage belongs to the area. It then compares 1-based
        /// stage numbers: with stages ordered [10, 20, 30], current 20 and target 30 give 3 &gt; 2,
        /// so true. A target outside the area gets -1 and is never in the future.
        /// </summary>
        public bool IsFutureStage(int currentAreaId, int currentStageId, int targetStageId)
        {
            var definition = GlobalContext.GetModel<GameDatabaseModel>().Database.GetAreaDefinition(currentAreaId);

            if (definition.Stages.Exists(inList => inList.Id == currentStageId) == false)
                return false;

            var mapProgressService = GlobalContext.GetService<MapProgressService>();
            var stageNumber = mapProgressService.GetStageNumber(currentAreaId, targetStageId);
            var otherNumber = mapProgressService.GetStageNumber(currentAreaId, currentStageId);
            return stageNumber > otherNumber;
        }

        /// <summary>
        /// Same comparison as IsAreaUnlocked, written from the other side.
        /// </summary>
        public bool HasUnlockedArea(int areaId)
        {
            var areaIndex = GetAreaIndex(areaId);
            return GetAreaIndex(GetCurrentAreaId()) >= areaIndex;
        }

        // ReSharper disable once UnusedMethodReturnValue.Local
        private static bool HasPassedStage(MapProgressVO result, int plainProgressScore, bool hasCompletedStage)
        {
            var maximalStageScore = result.stage.MapPoints + result.stage.Points;
            return plainProgressScore > maximalStageScore
                   || (plainProgressScore == maximalStageScore && hasCompletedStage == false);
        }
    }
}
