using UnityEngine;
using UnityEngine.UI;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// Lays out the layout groups below its RectTransform. With auto layouting on, a change of the
    /// children marks the layout for a rebuild; with it off, only explicit calls lay out.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UILayouter : MonoBehaviour
    {
        private bool autoLayouting = true;

        public void EnableAutoLayouting()
        {
            autoLayouting = true;
        }

        public void DisableAutoLayouting()
        {
            autoLayouting = false;
        }

        /// <summary>
        /// Lays out at once.
        /// </summary>
        public void Relayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        /// <summary>
        /// Marks the layout for a rebuild at the end of the frame, or lays out at once when forced.
        /// </summary>
        public void RebuildLayout(bool forceImmediately = false)
        {
            if (forceImmediately)
            {
                Relayout();
            }
            else
            {
                LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
            }
        }

        private void OnTransformChildrenChanged()
        {
            if (autoLayouting)
            {
                RebuildLayout();
            }
        }
    }
}
