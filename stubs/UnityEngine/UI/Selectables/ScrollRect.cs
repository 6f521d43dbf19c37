// Stand-in for the Unity engine: ScrollRect (content moved by drags or by the normalized position; onValueChanged on each move; no inertia animation).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStartLocalCursor = Vector2.zero;
        private Vector2 m_ContentStartPosition = Vector2.zero;
        /// <summary>
        /// Only stored and zeroed in this stub; Unity's ScrollRect measures it while dragging and,
        /// with inertia on, keeps moving the content by it after release.
        /// </summary>
        private Vector2 m_Velocity;
        private bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>The content's rect in the viewport's space.</summary>
        private Rect ContentBounds()
        {
            Rect local = m_Content.rect;
            Vector3 min = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(local.xMin, local.yMin, 0f)));
            Vector3 max = viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(local.xMax, local.yMax, 0f)));
            return Rect.MinMaxRect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Max(min.x, max.x), Mathf.Max(min.y, max.y));
        }

        /// <summary>0 when the content's start (left/bottom) is at the viewport's start, 1 when its end is at the viewport's end.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            Rect bounds = ContentBounds();
            Rect view = viewRect.rect;
            float contentSize = bounds.size[axis];
            float viewSize = view.size[axis];
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return view.min[axis] > bounds.min[axis] ? 1f : 0f;
            }
            return (view.min[axis] - bounds.min[axis]) / (contentSize - viewSize);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Rect bounds = ContentBounds();
            Rect view = viewRect.rect;
            float hiddenLength = bounds.size[axis] - view.size[axis];
            float wantedMin = view.min[axis] - value * hiddenLength;
            float offset = wantedMin - bounds.min[axis];
            if (Mathf.Abs(offset) <= 0.0001f) return;
            Vector2 position = m_Content.anchoredPosition;
            position[axis] += offset;
            // Because this goes through SetContentAnchoredPosition, a disabled axis stays still
            // here, whereas Unity's ScrollRect moves the content on that axis anyway and zeroes
            // the velocity on it.
            SetContentAnchoredPosition(position);
        }

        /// <summary>Moves the content (only along the enabled axes) and reports the new normalized position.</summary>
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position == m_Content.anchoredPosition) return;
            m_Content.anchoredPosition = position;
            // Fires at once on every move here; Unity's ScrollRect raises onValueChanged at most
            // once a frame, from LateUpdate, when the content or its bounds changed.
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>How far the content would have to move back to sit inside the viewport (zero when it fits).</summary>
        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Rect bounds = ContentBounds();
            Rect view = viewRect.rect;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 && !m_Horizontal) continue;
                if (axis == 1 && !m_Vertical) continue;
                float min = bounds.min[axis] + delta[axis];
                float max = bounds.max[axis] + delta[axis];
                float extra = Mathf.Max(0f, view.size[axis] - bounds.size[axis]);
                if (min > view.min[axis]) offset[axis] = view.min[axis] - min;
                else if (max < view.max[axis] - extra) offset[axis] = view.max[axis] - extra - max;
            }
            return offset;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor)) return;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            // Elastic content follows the pointer without resistance here; Unity's ScrollRect
            // slows it with a rubber-band effect once it passes the viewport's edge.
            if (m_MovementType == MovementType.Clamped)
            {
                position += CalculateOffset(position - m_Content.anchoredPosition);
            }
            SetContentAnchoredPosition(position);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
            if (m_Content != null && m_MovementType == MovementType.Elastic)
            {
                // Without an animation the content springs back at once.
                Vector2 offset = CalculateOffset(Vector2.zero);
                if (offset != Vector2.zero) SetContentAnchoredPosition(m_Content.anchoredPosition + offset);
            }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal)
            {
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
                delta.x = 0f;
            }
            if (m_Horizontal && !m_Vertical)
            {
                if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
                delta.y = 0f;
            }
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
