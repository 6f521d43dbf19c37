// Stand-in for the Unity engine: LayoutUtility, the min/preferred/flexible sizes a rect gets from its layout elements.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }

        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }

        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }

        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            return GetLayoutProperty(rect, property, defaultValue, out _);
        }

        /// <summary>
        /// The value of the enabled layout element with the highest priority that sets it (a
        /// negative value means "not set"); among equal priorities the largest value wins.
        /// </summary>
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            // An inactive rect still reports its elements' values here, whereas Unity's
            // LayoutUtility returns 0 when the rect's game object is not active in the hierarchy.
            if (rect == null) return 0f;
            float result = defaultValue;
            int priority = int.MinValue;
            var elements = new List<ILayoutElement>();
            rect.GetComponents(elements);
            foreach (ILayoutElement element in elements)
            {
                Behaviour behaviour = element as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled) continue;
                float value = property(element);
                if (value < 0f) continue;
                if (element.layoutPriority > priority)
                {
                    result = value;
                    priority = element.layoutPriority;
                    source = element;
                }
                else if (element.layoutPriority == priority && value > result)
                {
                    result = value;
                    source = element;
                }
            }
            return result;
        }
    }
}
