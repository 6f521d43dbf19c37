/*
 * Computes a Vector3 position for a MapTabPanel widget.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public interface IPositionGetter
    {
        Vector3 GetPosition(MapTabPanel widget);
    }
}
