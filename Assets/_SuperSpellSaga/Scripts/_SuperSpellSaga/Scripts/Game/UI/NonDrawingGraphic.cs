/*
 * A UI Graphic that draws nothing: dirty marking is ignored and the mesh is emptied, so it can
 * still act as a raycast target.
 */
using UnityEngine.UI;

namespace _SuperSpellSaga.Scripts.Game.UI
{
    public class NonDrawingGraphic : Graphic
    {
        public override void SetMaterialDirty()
        {
            
        }

        public override void SetVerticesDirty()
        {
            
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
