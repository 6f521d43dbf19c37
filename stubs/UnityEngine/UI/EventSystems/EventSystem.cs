// Stand-in for the Unity engine: EventSystem (current system, selection, drag threshold, raycasts over all raycasters).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] private int m_DragThreshold = 10;

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        public int pixelDragThreshold
        {
            get { return m_DragThreshold; }
            set { m_DragThreshold = value; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        public bool alreadySelecting { get { return m_SelectionGuard; } }

        /// <summary>Changes the selection; the old object gets OnDeselect and the new one OnSelect.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                GameObject previous = m_CurrentSelected;
                m_CurrentSelected = selected;
                if (previous != null)
                {
                    foreach (IDeselectHandler handler in previous.GetComponents<IDeselectHandler>()) handler.OnDeselect(pointer);
                }
                if (selected != null)
                {
                    foreach (ISelectHandler handler in selected.GetComponents<ISelectHandler>()) handler.OnSelect(pointer);
                }
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        /// <summary>Asks every enabled raycaster and sorts the hits, the nearest on top first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (raycaster == null || !raycaster.IsActive()) continue;
                raycaster.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort(CompareResults);
        }

        private static int CompareResults(RaycastResult lhs, RaycastResult rhs)
        {
            if (lhs.module != rhs.module)
            {
                int byOrder = rhs.module.sortOrderPriority.CompareTo(lhs.module.sortOrderPriority);
                if (byOrder != 0) return byOrder;
                int byRender = rhs.module.renderOrderPriority.CompareTo(lhs.module.renderOrderPriority);
                if (byRender != 0) return byRender;
            }
            if (lhs.sortingLayer != rhs.sortingLayer) return rhs.sortingLayer.CompareTo(lhs.sortingLayer);
            if (lhs.sortingOrder != rhs.sortingOrder) return rhs.sortingOrder.CompareTo(lhs.sortingOrder);
            if (lhs.depth != rhs.depth) return rhs.depth.CompareTo(lhs.depth);
            if (lhs.distance != rhs.distance) return lhs.distance.CompareTo(rhs.distance);
            return lhs.index.CompareTo(rhs.index);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_Systems.Remove(this);
            base.OnDisable();
        }

        public override string ToString()
        {
            return "Selected: " + currentSelectedGameObject;
        }
    }
}
