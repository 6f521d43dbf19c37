// Stand-in for Unity UI Extensions (Gradient2): a gradient mesh effect on a UI graphic; keeps its gradient, draws nothing.
namespace UnityEngine.UI.Extensions
{
    public class Gradient2 : BaseMeshEffect
    {
        [SerializeField] private Gradient _effectGradient = new Gradient();

        public Gradient EffectGradient
        {
            get { return _effectGradient; }
            set
            {
                _effectGradient = value;
                if (graphic != null)
                {
                    graphic.SetVerticesDirty();
                }
            }
        }

        public override void ModifyMesh(VertexHelper helper)
        {
        }
    }
}
