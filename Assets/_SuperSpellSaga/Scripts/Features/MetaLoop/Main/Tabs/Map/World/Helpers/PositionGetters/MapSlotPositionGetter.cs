/*
 * Stores only a slot id and resolves that slot's position through the panel's world widget each
 * time GetPosition is called, not once at construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class MapSlotPositionGetter : IPositionGetter
    {
        private readonly int slotId;

        public MapSlotPositionGetter(int slotId)
        {
            this.slotId = slotId;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            return widget.WorldWidget.PositionGetter.GetSlotPosition(slotId);
        }
    }
}
