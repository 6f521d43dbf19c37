// Stand-in for the Unity engine: EventSystem (current system, selection, drag threshold, raycasts over all raycasters;
// placeholders have no layout, so what shows on top where the touch screen's finger lies is the object the finger
// touched, as the touch screen's stand-in tells it).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private static RaycastResult s_Touched;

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

        /// <summary>
        /// The UI object the finger lies on, with the raycast that finds it where it shows (none: the finger
        /// touches no UI object), for as long as the finger touches the screen.
        /// </summary>
        public static void Touched(RaycastResult hit)
        {
            s_Touched = hit;
        }

        /// <summary>
        /// Asks every enabled raycaster and sorts the hits, the nearest on top first; where the finger
        /// touches a UI object, that object is on top there.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster raycaster in BaseRaycaster.s_Raycasters.ToArray())
            {
                if (raycaster == null || !raycaster.IsActive()) continue;
                raycaster.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort(CompareResults);
            if (Input.touchCount > 0 && s_Touched.gameObject != null && s_Touched.gameObject.activeInHierarchy && s_Touched.screenPosition == eventData.position)
            {
                raycastResults.RemoveAll(hit => hit.gameObject == s_Touched.gameObject);
                raycastResults.Insert(0, s_Touched);
            }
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
