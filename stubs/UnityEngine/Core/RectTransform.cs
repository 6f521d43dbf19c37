// Stand-in for the Unity engine: RectTransform (anchors, pivot, size; localPosition follows the anchored position).
using System;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// Never raised in this stub; in Unity the engine raises it when the properties a driver
        /// controls on a RectTransform must be reapplied.
        /// </summary>
        public delegate void ReapplyDrivenProperties(RectTransform driven);

        public static event ReapplyDrivenProperties reapplyDrivenProperties;

        [NonSerialized] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [NonSerialized] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [NonSerialized] private Vector2 m_AnchoredPosition = Vector2.zero;
        [NonSerialized] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [NonSerialized] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [NonSerialized] private float m_PosZ;

        protected internal RectTransform() { }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform rt = other as RectTransform;
            if (rt != null)
            {
                m_AnchorMin = rt.m_AnchorMin;
                m_AnchorMax = rt.m_AnchorMax;
                m_AnchoredPosition = rt.m_AnchoredPosition;
                m_SizeDelta = rt.m_SizeDelta;
                m_Pivot = rt.m_Pivot;
                m_PosZ = rt.m_PosZ;
            }
            else
            {
                Vector3 p = other.LocalPositionRaw;
                m_PosZ = p.z;
                m_AnchoredPosition = Vector2.zero;
                LocalPositionRaw = p;
            }
        }

        internal override void CopyValuesFrom(Transform other)
        {
            base.CopyValuesFrom(other);
            RectTransform rt = other as RectTransform;
            if (rt == null) return;
            m_AnchorMin = rt.m_AnchorMin;
            m_AnchorMax = rt.m_AnchorMax;
            m_AnchoredPosition = rt.m_AnchoredPosition;
            m_SizeDelta = rt.m_SizeDelta;
            m_Pivot = rt.m_Pivot;
            m_PosZ = rt.m_PosZ;
        }

        private Vector2 ParentSize
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                return p == null ? Vector2.zero : p.rect.size;
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                RectTransform p = m_Parent as RectTransform;
                if (p == null) return Vector2.zero;
                Rect pr = p.rect;
                Vector2 a = new Vector2(
                    m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x,
                    m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y);
                return new Vector2(pr.x + pr.width * a.x, pr.y + pr.height * a.y);
            }
        }

        internal override Vector3 LocalPositionRaw
        {
            get
            {
                Vector2 p = AnchorReference + m_AnchoredPosition;
                return new Vector3(p.x, p.y, m_PosZ);
            }
            set
            {
                m_AnchoredPosition = (Vector2)value - AnchorReference;
                m_PosZ = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                Vector2 size = new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 size = rect.size; m_AnchorMin = value; hasChanged = true; CheckSize(size); } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 size = rect.size; m_AnchorMax = value; hasChanged = true; CheckSize(size); } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; hasChanged = true; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { Vector2 size = rect.size; m_SizeDelta = value; hasChanged = true; CheckSize(size); } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; hasChanged = true; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_PosZ); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_PosZ = value.z; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        public Object drivenByObject { get; internal set; }

        /// <summary>
        /// Empty here, while in Unity it forces the rect to be recomputed; this stub needs no
        /// refresh because rect is worked out from the anchors, size and parent on every read.
        /// </summary>
        public void ForceUpdateRectTransforms() { }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ParentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = sd;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchorValue = end ? 1f : 0f;
            Vector2 min = m_AnchorMin, max = m_AnchorMax;
            min[axis] = anchorValue;
            max[axis] = anchorValue;
            Vector2 before = rect.size;
            m_AnchorMin = min;
            m_AnchorMax = max;
            CheckSize(before);
            Vector2 sd = m_SizeDelta;
            sd[axis] = size;
            sizeDelta = sd;
            Vector2 pos = m_AnchoredPosition;
            pos[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            anchoredPosition = pos;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        // ---- OnRectTransformDimensionsChange ----

        private static int s_NotifyDepth;

        private void CheckSize(Vector2 before)
        {
            if (rect.size != before) NotifyDimensionsChanged();
        }

        internal override void OnParentChanged() { NotifyDimensionsChanged(); }

        private void NotifyDimensionsChanged()
        {
            if (s_NotifyDepth > 32 || ReferenceEquals(m_GameObject, null)) return;
            s_NotifyDepth++;
            try
            {
                Lifecycle.Send(m_GameObject, m => m.OnRectTransformDimensionsChange, false);
                foreach (Transform child in m_Children.ToArray())
                {
                    RectTransform rt = child as RectTransform;
                    if (rt != null && (rt.m_AnchorMin.x != rt.m_AnchorMax.x || rt.m_AnchorMin.y != rt.m_AnchorMax.y)) rt.NotifyDimensionsChanged();
                }
            }
            finally { s_NotifyDepth--; }
        }
    }
}
