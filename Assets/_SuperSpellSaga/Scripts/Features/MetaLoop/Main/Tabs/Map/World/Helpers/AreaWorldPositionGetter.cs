/*
 * Turns stage, slot and area ids into 2D map positions by asking an AreaWorldLookUp for the
 * matching object's transform. A missing stage, slot, area or boss yields Vector2.zero instead of
 * an exception, and the Vector3-to-Vector2 conversion drops the z of the world position.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers
{
    public class AreaWorldPositionGetter
    {
        private readonly AreaWorldLookUp lookUp;

        public AreaWorldPositionGetter(AreaWorldLookUp lookUp)
        {
            this.lookUp = lookUp;
        }

        public Vector2 GetStagePosition(int stageId)
        {
            return lookUp.GetStage(stageId)?.transform?.position ?? Vector3.zero;
        }
        public Vector2 GetSlotPosition(int slotId)
        {
            return lookUp.GetSlot(slotId)?.transform?.position ?? Vector3.zero;
        }

        public Vector2 GetBossPosition(int areaId)
        {
            return lookUp.GetArea(areaId)?.Boss?.transform?.position ?? Vector3.zero;
        }
    }
}
