/*
 * Stores only an area id and resolves that area's boss position through the panel's world widget
 * each time GetPosition runs, not once at construction.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class BossPositionGetter : IPositionGetter
    {
        private readonly int areaId;

        public BossPositionGetter(int areaId)
        {
            this.areaId = areaId;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            return widget.WorldWidget.PositionGetter.GetBossPosition(areaId);
        }
    }
}
