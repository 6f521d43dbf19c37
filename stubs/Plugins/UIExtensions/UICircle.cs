// Stand-in for Unity UI Extensions (UICircle): a circle or ring graphic; keeps its settings, draws nothing.
namespace UnityEngine.UI.Extensions
{
    public class UICircle : MaskableGraphic
    {
        [SerializeField] private int m_fillPercent = 100;
        [SerializeField] private bool m_fill = true;
        [SerializeField] private float m_thickness = 5f;
        [SerializeField] private int m_segments = 360;

        /// <summary>How much of the circle is drawn, 0 to 100.</summary>
        public int FillPercent
        {
            get { return m_fillPercent; }
            set { m_fillPercent = value; SetVerticesDirty(); }
        }

        public bool Fill
        {
            get { return m_fill; }
            set { m_fill = value; SetVerticesDirty(); }
        }

        public float Thickness
        {
            get { return m_thickness; }
            set { m_thickness = value; SetVerticesDirty(); }
        }

        public int Segments
        {
            get { return m_segments; }
            set { m_segments = value; SetVerticesDirty(); }
        }
    }
}
