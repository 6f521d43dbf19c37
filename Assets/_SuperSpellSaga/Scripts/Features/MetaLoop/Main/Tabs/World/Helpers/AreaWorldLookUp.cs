/*
 * Indexes an AreaWorld's maps, stages and slots by integer id for constant-time lookup. It also
 * records the order in which areas and stages appear, so that their positions can be queried.
 * Everything is built once in the constructor from world.Maps, and nothing changes afterward.
 * Getters return null or default for an unknown id, and the index queries return −1.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers {
    public class AreaWorldLookUp {

        private readonly Dictionary<int, AreaMap> areas;
        private readonly Dictionary<int, MapStageComponent> stages;
        private readonly Dictionary<int, MapSlotComponent> slots;

        private readonly Dictionary<int, int> stageToArea;

        /// <summary>
        /// These lists follow the order of world.Maps and of each map's stages, so an id's position
        /// in the list is its index; for example, the second area read gets index 1.
        /// </summary>
        private readonly List<int> areaIndexLookUp;
        private readonly List<int> stageIndexLookUp;

        public AreaWorldLookUp(AreaWorld world) {
            areas = new Dictionary<int, AreaMap>();
            stages = new Dictionary<int, MapStageComponent>();
            slots = new Dictionary<int, MapSlotComponent>();

            areaIndexLookUp = new List<int>();
            stageIndexLookUp = new List<int>();

            foreach (var currentArea in world.Maps) {
                // Dictionary.Add throws on a duplicate id, so area, stage and slot ids must each
                // be unique across the whole world.
                areas.Add((int)currentArea.Area.Id, currentArea);
                areaIndexLookUp.Add((int)currentArea.Area.Id);

                foreach (var currentStage in currentArea.Stages) {
                    stageIndexLookUp.Add(currentStage.StageId);
                    stages.Add(currentStage.StageId, currentStage);
                }

                foreach (var currentSlot in currentArea.Slots) {
                    slots.Add(currentSlot.SlotId, currentSlot);
                }
            }
        }

        public MapBossComponent GetBoss(int areaId) {
            // Returns null for an unknown area id instead of throwing.
            if (areas.TryGetValue(areaId, out var area))
                return area.Boss;

            return null;
        }

        public MapStageComponent GetStage(int stageId) => GetElementyById(stages, stageId);

        public MapSlotComponent GetSlot(int slotId) => GetElementyById(slots, slotId);

        public AreaMap GetArea(int areaId) => GetElementyById(areas, areaId);

        public int GetAreaIndex(int areaId) {
            // A linear search that returns −1 when the id is not present.
            return areaIndexLookUp.IndexOf(areaId);
        }

        public int GetStageIndex(int stageId) {
            return stageIndexLookUp.IndexOf(stageId);
        }

        /// <summary>
        /// An id that is missing gives default(T), which is null for the component and map types
        /// used here.
        /// </summary>
        private T GetElementyById<T>(Dictionary<int, T> dictionary, int id) {
            dictionary.TryGetValue(id, out var element);
            return element;
        }
    }
}
