// Stand-in for the Unity engine: LayoutRebuilder (runs the layout of a rect tree at once: sizes bottom-up, then placement top-down, first horizontally, then vertically).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        private static bool s_Rebuilding;
        private static readonly List<RectTransform> s_Pending = new List<RectTransform>();

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            bool outermost = !s_Rebuilding;
            s_Rebuilding = true;
            try
            {
                CalculateInputs(layoutRoot, true);
                SetLayouts(layoutRoot, true);
                CalculateInputs(layoutRoot, false);
                SetLayouts(layoutRoot, false);
            }
            finally
            {
                if (outermost) s_Rebuilding = false;
            }
            if (outermost) RunPending();
        }

        /// <summary>Rebuilds from the outermost enabled layout group that holds the rect; during a rebuild the request waits for its end.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Unity queues the root for the next canvas layout update and skips a rect that has no
            // layout controller and no layout-group parent; this stub rebuilds any such root at
            // once, and only waits when it is called during a rebuild.
            if (rect == null) return;
            RectTransform root = FindLayoutRoot(rect);
            if (s_Rebuilding)
            {
                if (!s_Pending.Contains(root)) s_Pending.Add(root);
                return;
            }
            ForceRebuildLayoutImmediate(root);
        }

        private static void RunPending()
        {
            while (s_Pending.Count > 0)
            {
                RectTransform next = s_Pending[0];
                s_Pending.RemoveAt(0);
                if (next != null) ForceRebuildLayoutImmediate(next);
            }
        }

        private static RectTransform FindLayoutRoot(RectTransform rect)
        {
            RectTransform root = rect;
            for (RectTransform parent = rect.parent as RectTransform; parent != null; parent = parent.parent as RectTransform)
            {
                if (!HasEnabled<ILayoutGroup>(parent)) break;
                root = parent;
            }
            return root;
        }

        private static bool HasEnabled<T>(RectTransform rect) where T : class
        {
            var found = new List<T>();
            rect.GetComponents(found);
            foreach (T item in found)
            {
                Behaviour behaviour = item as Behaviour;
                if (behaviour == null || behaviour.isActiveAndEnabled) return true;
            }
            return false;
        }

        private static void CalculateInputs(RectTransform rect, bool horizontal)
        {
            if (!rect.gameObject.activeInHierarchy) return;
            // This stub visits every active descendant, while Unity stops descending at rects that
            // have no layout element or layout group.
            for (int i = 0; i < rect.childCount; i++)
            {
                RectTransform child = rect.GetChild(i) as RectTransform;
                if (child != null) CalculateInputs(child, horizontal);
            }
            var elements = new List<ILayoutElement>();
            rect.GetComponents(elements);
            foreach (ILayoutElement element in elements)
            {
                Behaviour behaviour = element as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                if (horizontal) element.CalculateLayoutInputHorizontal();
                else element.CalculateLayoutInputVertical();
            }
        }

        private static void SetLayouts(RectTransform rect, bool horizontal)
        {
            if (!rect.gameObject.activeInHierarchy) return;
            var controllers = new List<ILayoutController>();
            rect.GetComponents(controllers);
            // A rect sizes itself before its group places the children.
            foreach (ILayoutController controller in controllers)
            {
                if (controller is ILayoutSelfController) Apply(controller, horizontal);
            }
            foreach (ILayoutController controller in controllers)
            {
                if (!(controller is ILayoutSelfController)) Apply(controller, horizontal);
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                RectTransform child = rect.GetChild(i) as RectTransform;
                if (child != null) SetLayouts(child, horizontal);
            }
        }

        private static void Apply(ILayoutController controller, bool horizontal)
        {
            Behaviour behaviour = controller as Behaviour;
            if (behaviour != null && !behaviour.isActiveAndEnabled) return;
            if (horizontal) controller.SetLayoutHorizontal();
            else controller.SetLayoutVertical();
        }
    }
}
