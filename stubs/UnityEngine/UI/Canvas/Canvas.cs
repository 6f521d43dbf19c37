// Stand-in for the Unity engine: Canvas (render mode, camera, sorting and scale are kept; nothing is drawn).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private Camera m_Camera;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingLayerID;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        /// <summary>A nested canvas draws as its root canvas does: the root's render mode and camera.</summary>
        public RenderMode renderMode { get { return isRootCanvas ? m_RenderMode : rootCanvas.renderMode; } set { m_RenderMode = value; } }

        public Camera worldCamera { get { return isRootCanvas ? m_Camera : rootCanvas.worldCamera; } set { m_Camera = value; } }

        /// <summary>A nested canvas sorts by its own values only when it overrides sorting.</summary>
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(m_SortingLayerID); }
            set { m_SortingLayerID = SortingLayer.NameToID(value); }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.0001f, value); }
        }

        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        /// <summary>A canvas is the root when no enabled canvas sits above it.</summary>
        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas result = this;
                for (Canvas parent = ParentCanvas(); parent != null; parent = parent.ParentCanvas()) result = parent;
                return result;
            }
        }

        private Canvas ParentCanvas()
        {
            Transform parent = transform.parent;
            if (parent == null) return null;
            foreach (Canvas canvas in parent.GetComponentsInParent<Canvas>(false))
            {
                if (canvas.isActiveAndEnabled) return canvas;
            }
            return null;
        }
    }
}
