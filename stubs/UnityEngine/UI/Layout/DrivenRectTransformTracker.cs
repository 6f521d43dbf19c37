// Stand-in for the Unity engine: DrivenRectTransformTracker (records which object drives which rect properties; the editor lock has no meaning here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        All = ~0,
        AnchoredPositionX = 1 << 1,
        AnchoredPositionY = 1 << 2,
        AnchoredPositionZ = 1 << 3,
        Rotation = 1 << 4,
        ScaleX = 1 << 5,
        ScaleY = 1 << 6,
        ScaleZ = 1 << 7,
        AnchorMinX = 1 << 8,
        AnchorMinY = 1 << 9,
        AnchorMaxX = 1 << 10,
        AnchorMaxY = 1 << 11,
        SizeDeltaX = 1 << 12,
        SizeDeltaY = 1 << 13,
        PivotX = 1 << 14,
        PivotY = 1 << 15,
        AnchoredPosition = AnchoredPositionX | AnchoredPositionY,
        AnchoredPosition3D = AnchoredPositionX | AnchoredPositionY | AnchoredPositionZ,
        Scale = ScaleX | ScaleY | ScaleZ,
        AnchorMin = AnchorMinX | AnchorMinY,
        AnchorMax = AnchorMaxX | AnchorMaxY,
        Anchors = AnchorMin | AnchorMax,
        SizeDelta = SizeDeltaX | SizeDeltaY,
        Pivot = PivotX | PivotY
    }

    public struct DrivenRectTransformTracker
    {
        private List<RectTransform> m_Tracked;

        /// <summary>
        /// The drivenProperties argument is ignored here; Unity's tracker also marks those
        /// properties as driven on the rect, and Clear resets them.
        /// </summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (rectTransform == null) return;
            if (m_Tracked == null) m_Tracked = new List<RectTransform>();
            rectTransform.drivenByObject = driver;
            m_Tracked.Add(rectTransform);
        }

        /// <summary>Releases every rect this tracker drives.</summary>
        public void Clear()
        {
            if (m_Tracked == null) return;
            foreach (RectTransform rectTransform in m_Tracked)
            {
                if (rectTransform != null) rectTransform.drivenByObject = null;
            }
            m_Tracked.Clear();
        }
    }
}
