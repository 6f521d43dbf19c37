// Stand-in for the Unity engine: LayoutGroup, the base of the layout groups (padding, alignment, the children it lays out, its own layout sizes).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        private RectTransform m_Rect;
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize = Vector2.zero;
        private Vector2 m_TotalPreferredSize = Vector2.zero;
        private Vector2 m_TotalFlexibleSize = Vector2.zero;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { SetProperty(ref m_Padding, value); }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { SetProperty(ref m_ChildAlignment, value); }
        }

        protected RectTransform rectTransform
        {
            get
            {
                if (m_Rect == null) m_Rect = GetComponent<RectTransform>();
                return m_Rect;
            }
        }

        /// <summary>The active child rects that do not ignore layout, in sibling order.</summary>
        protected List<RectTransform> rectChildren { get { return m_RectChildren; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            var ignorers = new List<ILayoutIgnorer>();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                RectTransform rect = rectTransform.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                rect.GetComponents(ignorers);
                bool ignored = false;
                foreach (ILayoutIgnorer ignorer in ignorers)
                {
                    Behaviour behaviour = ignorer as Behaviour;
                    if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                    if (ignorer.ignoreLayout)
                    {
                        ignored = true;
                        break;
                    }
                }
                if (!ignored) m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public virtual float minWidth { get { return GetTotalMinSize(0); } }

        public virtual float preferredWidth { get { return GetTotalPreferredSize(0); } }

        public virtual float flexibleWidth { get { return GetTotalFlexibleSize(0); } }

        public virtual float minHeight { get { return GetTotalMinSize(1); } }

        public virtual float preferredHeight { get { return GetTotalPreferredSize(1); } }

        public virtual float flexibleHeight { get { return GetTotalFlexibleSize(1); } }

        public virtual int layoutPriority { get { return 0; } }

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }

        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }

        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        /// <summary>Where the block of children starts on the axis: after the padding, moved by the alignment share of the free space.</summary>
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * alignmentOnAxis;
        }

        /// <summary>0 for left/upper, 0.5 for center/middle, 1 for right/lower.</summary>
        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        /// <summary>Places a child on the axis, measured from the left or top edge, keeping its size.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }

        /// <summary>Places and sizes a child on the axis, measured from the left or top edge.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            // Unlike Unity's LayoutGroup, which also marks the child's anchors, position and size
            // as driven by the group so the editor locks them, this stub only moves and resizes
            // the child.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue))) return;
            currentValue = newValue;
            SetDirty();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            SetDirty();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            // This stub marks itself dirty on every size change; Unity's LayoutGroup does so here
            // only when it is the root group, that is, when its parent is not a layout group.
            SetDirty();
        }

        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive()) return;
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }
    }
}
