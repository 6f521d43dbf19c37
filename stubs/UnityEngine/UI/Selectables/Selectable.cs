// Stand-in for the Unity engine: Selectable, the base of the interactive UI controls (interactable flag, pointer and selection state kept).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4
        }

        [SerializeField] private bool m_Interactable = true;
        /// <summary>
        /// Only kept as a reference here; Unity's Selectable tints or swaps this graphic on each
        /// state change, which this stub never does.
        /// </summary>
        [SerializeField] private Graphic m_TargetGraphic;

        private bool m_GroupsAllowInteraction = true;
        private bool m_PointerInside;
        private bool m_PointerDown;
        private bool m_HasSelection;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        public Animator animator { get { return GetComponent<Animator>(); } }

        protected bool isPointerInside { get { return m_PointerInside; } }

        protected bool isPointerDown { get { return m_PointerDown; } }

        protected bool hasSelection { get { return m_HasSelection; } }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_PointerDown) return SelectionState.Pressed;
                if (m_HasSelection) return SelectionState.Selected;
                if (m_PointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        /// <summary>Interactable when its own flag is set and no CanvasGroup above it (up to one that ignores its parents) forbids it.</summary>
        public virtual bool IsInteractable()
        {
            // Walks the CanvasGroups on every call here; Unity's Selectable keeps a cached result
            // and refreshes it when a CanvasGroup changes.
            UpdateGroupsAllowInteraction();
            return m_GroupsAllowInteraction && m_Interactable;
        }

        private void UpdateGroupsAllowInteraction()
        {
            bool allow = true;
            var groups = new List<CanvasGroup>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.GetComponents(groups);
                bool stop = false;
                foreach (CanvasGroup group in groups)
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) allow = false;
                    if (group.ignoreParentGroups) stop = true;
                }
                if (!allow || stop) break;
            }
            m_GroupsAllowInteraction = allow;
        }

        protected bool IsHighlighted() { return IsActive() && IsInteractable() && m_PointerInside && !m_PointerDown && !m_HasSelection; }

        protected bool IsPressed() { return IsActive() && IsInteractable() && m_PointerDown; }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Selects on press without checking a navigation mode; Unity's Selectable skips the
            // selection when navigation is None.
            if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            m_PointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_PointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            m_PointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            m_PointerInside = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            m_HasSelection = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            m_HasSelection = false;
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        protected override void OnDisable()
        {
            m_PointerDown = false;
            m_PointerInside = false;
            m_HasSelection = false;
            base.OnDisable();
        }
    }
}
