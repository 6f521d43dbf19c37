/*
 * Stores only a stage id and resolves that stage's position through the panel's world widget each
 * time GetPosition is called, so the same getter works with whichever panel is passed in.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class MapStagePositionGetter : IPositionGetter
    {
        private readonly int stageId;

        public MapStagePositionGetter(int stageId)
        {
            this.stageId = stageId;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            return widget.WorldWidget.PositionGetter.GetStagePosition(stageId);
        }
    }
}
