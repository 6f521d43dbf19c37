/*
 * Returns the position captured at construction on every call and ignores the panel passed in. It
 * is the IPositionGetter to use when the point is known up front.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class FixedPositionGetter : IPositionGetter
    {
        private readonly Vector3 position;

        public FixedPositionGetter(Vector3 position)
        {
            this.position = position;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            return position;
        }
    }
}
