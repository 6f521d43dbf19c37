/*
 * Holds a serializable snapshot of the player's place on the world map: current area and stage,
 * stage points, boss availability and damage, and one snapshot per map slot. AreaWorldWidget reads
 * AreaId from it to pick the area that is left unculled.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers {
    [System.Serializable]
    public class AreaWorldState {
        public int AreaId;
        public int StageId;
        public int StagePoints;
        public bool BossAvailable;
        public float BossDamage;
        public List<MapSlotSnapshot> MapSlots;

        public AreaWorldState() {
            MapSlots = new List<MapSlotSnapshot>();
        }

        /// <summary>
        /// Linear search that returns the first slot whose definition id matches, or null when none
        /// does.
        /// </summary>
        public MapSlotSnapshot GetSlotSnapshot(int slotDefinitionId) {
            foreach (var currentSlot in MapSlots) {
                if (currentSlot.SlotDefinitionId == slotDefinitionId)
                    return currentSlot;
            }

            return null;
        }
    }
}
