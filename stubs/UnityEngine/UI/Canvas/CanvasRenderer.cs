// Stand-in for the Unity engine: CanvasRenderer (keeps the colour and alpha of a UI element; draws nothing).
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public Color GetColor() { return m_Color; }

        public void SetColor(Color color) { m_Color = color; }

        public float GetAlpha() { return m_Color.a; }

        public void SetAlpha(float alpha) { m_Color.a = alpha; }
    }
}
