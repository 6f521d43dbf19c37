// Stand-in for the Unity engine: LayoutElement (size overrides for layout groups; negative values mean "not set").
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { if (m_IgnoreLayout != value) { m_IgnoreLayout = value; SetDirty(); } } }

        public virtual float minWidth { get { return m_MinWidth; } set { if (m_MinWidth != value) { m_MinWidth = value; SetDirty(); } } }

        public virtual float minHeight { get { return m_MinHeight; } set { if (m_MinHeight != value) { m_MinHeight = value; SetDirty(); } } }

        public virtual float preferredWidth { get { return m_PreferredWidth; } set { if (m_PreferredWidth != value) { m_PreferredWidth = value; SetDirty(); } } }

        public virtual float preferredHeight { get { return m_PreferredHeight; } set { if (m_PreferredHeight != value) { m_PreferredHeight = value; SetDirty(); } } }

        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { if (m_FlexibleWidth != value) { m_FlexibleWidth = value; SetDirty(); } } }

        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { if (m_FlexibleHeight != value) { m_FlexibleHeight = value; SetDirty(); } } }

        public virtual int layoutPriority { get { return m_LayoutPriority; } set { if (m_LayoutPriority != value) { m_LayoutPriority = value; SetDirty(); } } }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnTransformParentChanged()
        {
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetDirty();
        }

        protected override void OnBeforeTransformParentChanged()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            // Because LayoutRebuilder in this stub rebuilds at once instead of queuing for the
            // next canvas update as Unity does, each changed setter above reruns the whole layout
            // immediately.
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }
}
