/*
 * Gives the world position of the win count widget's icon anchor on the map tab panel, for any
 * reward.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class WinCountWidgetPositionGetter : IPositionGetter
    {
        public Vector3 GetPosition(MapTabPanel widget)
        {
            return widget.WinCountWidget.IconAnchor.position;
        }
    }
}
