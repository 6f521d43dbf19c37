/*
 * Binds an IPositionGetter to one MapTabPanel so reward steps can ask for a source position with
 * no arguments. The Vector3 from the getter is narrowed to Vector2, which drops z.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class MapRewardStepPositionGetter
    {
        private readonly IPositionGetter getter;
        private readonly MapTabPanel widget;

        public MapRewardStepPositionGetter(IPositionGetter getter, MapTabPanel widget)
        {
            this.getter = getter;
            this.widget = widget;
        }

        public Vector2 GetPosition()
        {
            return getter.GetPosition(widget);
        }
    }
}
