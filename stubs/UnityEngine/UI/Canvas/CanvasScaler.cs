// Stand-in for the Unity engine: CanvasScaler (works out the canvas scale factor from the screen size and its settings).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public enum Unit
        {
            Centimeters = 0,
            Millimeters = 1,
            Inches = 2,
            Points = 3,
            Picas = 4
        }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] [Range(0f, 1f)] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;

        private Canvas m_Canvas;
        private float m_PrevScaleFactor = 1f;
        private float m_PrevReferencePixelsPerUnit = 100f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }

        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set
            {
                m_ReferenceResolution = value;
                const float minimum = 0.00001f;
                if (m_ReferenceResolution.x > -minimum && m_ReferenceResolution.x < minimum) m_ReferenceResolution.x = minimum * Mathf.Sign(m_ReferenceResolution.x);
                if (m_ReferenceResolution.y > -minimum && m_ReferenceResolution.y < minimum) m_ReferenceResolution.y = minimum * Mathf.Sign(m_ReferenceResolution.y);
            }
        }

        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }

        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }

        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }

        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }

        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1f, value); } }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = GetComponent<Canvas>();
            Handle();
        }

        protected override void OnDisable()
        {
            SetScaleFactor(1f);
            SetReferencePixelsPerUnit(100f);
            base.OnDisable();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            if (m_Canvas == null) m_Canvas = GetComponent<Canvas>();
            if (m_Canvas == null || !m_Canvas.isRootCanvas) return;

            // Unity scales a world-space canvas by its dynamic pixels per unit setting, which this
            // stub lacks, so the factor here is always 1.
            if (m_Canvas.renderMode == RenderMode.WorldSpace)
            {
                SetScaleFactor(1f);
                SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
                return;
            }

            switch (m_UiScaleMode)
            {
                case ScaleMode.ConstantPixelSize: HandleConstantPixelSize(); break;
                case ScaleMode.ScaleWithScreenSize: HandleScaleWithScreenSize(); break;
                case ScaleMode.ConstantPhysicalSize: HandleConstantPhysicalSize(); break;
            }
        }

        protected virtual void HandleConstantPixelSize()
        {
            SetScaleFactor(m_ScaleFactor);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        /// <summary>
        /// Matching width scales by screen width / reference width, matching height likewise;
        /// values between blend the two on a log scale. Expand takes the smaller ratio, Shrink the larger.
        /// </summary>
        protected virtual void HandleScaleWithScreenSize()
        {
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            float widthRatio = screenSize.x / m_ReferenceResolution.x;
            float heightRatio = screenSize.y / m_ReferenceResolution.y;
            float scale = 1f;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.MatchWidthOrHeight:
                    float logWidth = Mathf.Log(widthRatio, 2f);
                    float logHeight = Mathf.Log(heightRatio, 2f);
                    scale = Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
                    break;
                case ScreenMatchMode.Expand:
                    scale = Mathf.Min(widthRatio, heightRatio);
                    break;
                case ScreenMatchMode.Shrink:
                    scale = Mathf.Max(widthRatio, heightRatio);
                    break;
            }
            SetScaleFactor(scale);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit);
        }

        protected virtual void HandleConstantPhysicalSize()
        {
            float dpi = Screen.dpi > 0f ? Screen.dpi : m_FallbackScreenDPI;
            float unitsPerInch = 1f;
            switch (m_PhysicalUnit)
            {
                case Unit.Centimeters: unitsPerInch = 2.54f; break;
                case Unit.Millimeters: unitsPerInch = 25.4f; break;
                case Unit.Inches: unitsPerInch = 1f; break;
                case Unit.Points: unitsPerInch = 72f; break;
                case Unit.Picas: unitsPerInch = 6f; break;
            }
            SetScaleFactor(dpi / unitsPerInch);
            SetReferencePixelsPerUnit(m_ReferencePixelsPerUnit * unitsPerInch / m_DefaultSpriteDPI);
        }

        protected void SetScaleFactor(float scaleFactor)
        {
            if (scaleFactor == m_PrevScaleFactor) return;
            if (m_Canvas != null) m_Canvas.scaleFactor = scaleFactor;
            m_PrevScaleFactor = scaleFactor;
        }

        protected void SetReferencePixelsPerUnit(float referencePixelsPerUnit)
        {
            if (referencePixelsPerUnit == m_PrevReferencePixelsPerUnit) return;
            if (m_Canvas != null) m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
            m_PrevReferencePixelsPerUnit = referencePixelsPerUnit;
        }
    }
}
