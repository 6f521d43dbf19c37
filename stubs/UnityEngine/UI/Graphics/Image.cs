// Stand-in for the Unity engine: Image (sprite, fill amount, colour, aspect kept; nothing drawn).
namespace UnityEngine.UI
{
    /// <summary>
    /// Image does not override OnPopulateMesh, so it gets Graphic's plain quad with 0..1 UVs;
    /// Unity's Image builds its mesh from the sprite's UVs and borders and from its type and fill
    /// settings.
    /// </summary>
    public class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private float m_FillAmount = 1f;

        private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                if (m_OverrideSprite == value) return;
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set
            {
                if (m_Type == value) return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                if (m_PreserveAspect == value) return;
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        /// <summary>How much of a filled image shows, kept in 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (m_FillAmount == clamped) return;
                m_FillAmount = clamped;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            // With no sprite, Unity falls back to the material's texture and, if that is null, to
            // a built-in white texture; this stub returns null in that case.
            get
            {
                Sprite s = overrideSprite;
                if (s != null) return s.texture;
                return material != null ? material.mainTexture : null;
            }
        }

        /// <summary>Pixels of the sprite per UI unit of the canvas.</summary>
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                float referencePixelsPerUnit = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return 0f; } }

        /// <summary>The sprite's pixel width in canvas units.</summary>
        public virtual float preferredWidth { get { return overrideSprite == null ? 0f : overrideSprite.rect.size.x / pixelsPerUnit; } }

        public virtual float flexibleWidth { get { return -1f; } }

        public virtual float minHeight { get { return 0f; } }

        public virtual float preferredHeight { get { return overrideSprite == null ? 0f : overrideSprite.rect.size.y / pixelsPerUnit; } }

        public virtual float flexibleHeight { get { return -1f; } }

        public virtual int layoutPriority { get { return 0; } }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            if (overrideSprite == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            SetAllDirty();
        }

        /// <summary>
        /// Unity tests the sprite's alpha at the point against alphaHitTestMinimumThreshold; this
        /// stub accepts every point.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            return true;
        }
    }
}
