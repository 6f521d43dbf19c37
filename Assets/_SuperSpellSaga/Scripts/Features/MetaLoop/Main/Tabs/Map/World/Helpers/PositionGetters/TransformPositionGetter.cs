/*
 * Supplies the world position of a fixed Transform and ignores the widget argument. It falls back
 * to Vector3.zero once the Transform is null or destroyed.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers.PositionGetters
{
    public class TransformPositionGetter : IPositionGetter
    {
        private readonly Transform source;

        public TransformPositionGetter(Transform source)
        {
            this.source = source;
        }

        public Vector3 GetPosition(MapTabPanel widget)
        {
            if (source != null)
            {
                return source.position;
            }

            return Vector3.zero;
        }
    }
}
