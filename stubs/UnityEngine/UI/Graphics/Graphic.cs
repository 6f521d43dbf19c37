// Stand-in for the Unity engine: Graphic, the base of the UI elements that would be drawn (colour, material, raycast target, mesh kept; nothing drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        private RectTransform m_RectTransform;
        private CanvasRenderer m_CanvasRenderer;
        private Canvas m_Canvas;
        private bool m_VertsDirty = true;
        private bool m_MaterialDirty = true;
        private bool m_LayoutDirty = true;

        private static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
                return s_DefaultUI;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value)) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null)) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        /// <summary>The nearest enabled canvas above the graphic.</summary>
        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    foreach (Canvas c in GetComponentsInParent<Canvas>(false))
                    {
                        if (c.isActiveAndEnabled)
                        {
                            m_Canvas = c;
                            break;
                        }
                    }
                }
                return m_Canvas;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (ReferenceEquals(m_CanvasRenderer, null))
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Texture mainTexture { get { return null; } }

        /// <summary>The order of the graphic among all graphics of its canvas (the later, the higher); -1 outside a canvas.</summary>
        public int depth
        {
            // Unity reads this from canvasRenderer.absoluteDepth, the depth the canvas gave the
            // graphic when it was drawn; this stub instead returns the graphic's index among the
            // active graphics under its canvas.
            get
            {
                Canvas c = canvas;
                if (c == null) return -1;
                Graphic[] graphics = c.GetComponentsInChildren<Graphic>(false);
                return System.Array.IndexOf(graphics, this);
            }
        }

        /// <summary>
        /// Unity's SetLayoutDirty and SetVerticesDirty also register the graphic for a layout or
        /// graphic rebuild, and SetMaterialDirty queues it for a graphic rebuild; these three only
        /// set private flags that no shown code reads, so a dirty call never causes a rebuild.
        /// </summary>
        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            m_LayoutDirty = true;
        }

        public virtual void SetVerticesDirty()
        {
            m_VertsDirty = true;
        }

        public virtual void SetMaterialDirty()
        {
            m_MaterialDirty = true;
        }

        /// <summary>Fills the mesh with one quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color32, new Vector4(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color32, new Vector4(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color32, new Vector4(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color32, new Vector4(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Unity snaps the rect to whole pixels when the canvas is pixel perfect; this stub always
        /// returns the raw rect.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            return rectTransform.rect;
        }

        public virtual void SetNativeSize() { }

        /// <summary>A hit counts unless a raycast filter on the object or above it refuses it; a CanvasGroup that ignores its parents ends the search.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            // In Unity the walk up the parents also stops at a Canvas with overrideSorting. A
            // CanvasGroup that ignores parent groups only makes Unity skip the CanvasGroups above
            // it, while other filters higher up are still checked; this stub ends the whole walk
            // at such a group.
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool ignoreParents = false;
                foreach (Component component in t.GetComponents<Component>())
                {
                    ICanvasRaycastFilter filter = component as ICanvasRaycastFilter;
                    if (filter == null) continue;
                    Behaviour behaviour = component as Behaviour;
                    if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                    CanvasGroup group = component as CanvasGroup;
                    if (group != null && group.ignoreParentGroups) ignoreParents = true;
                }
                if (ignoreParents) break;
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = null;
            SetAllDirty();
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            m_Canvas = null;
            SetAllDirty();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetAllDirty();
        }
    }
}
