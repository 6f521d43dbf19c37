using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Map
{
    /// <summary>
    /// A place on an area's map, as set up by its definition, holding at most one active reward
    /// (a quest, a chest, ...).
    /// </summary>
    public class MapSlot
    {
        public string Id { get; private set; }

        public MapSlotDefinition MapSlotDefinition { get; private set; }

        /// <summary>
        /// Id of the area the slot's definition belongs to.
        /// </summary>
        public int AreaId { get; private set; }

        public MapReward ActiveMapReward { get; set; }

        public MapSlot(string id, MapSlotDefinition mapSlotDefinition, int areaId)
        {
            Id = id;
            MapSlotDefinition = mapSlotDefinition;
            AreaId = areaId;
        }

        public bool HasActiveMapReward()
        {
            return ActiveMapReward != null;
        }
    }
}
