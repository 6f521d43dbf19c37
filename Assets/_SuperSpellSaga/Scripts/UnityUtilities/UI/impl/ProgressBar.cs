using UnityEngine;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// Shows a progress between 0 and 1 by scaling its fill along x; values outside that range are
    /// kept but drawn clamped. The unlimited marker is shown when asked for, for example at a
    /// maximum level.
    /// </summary>
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] private RectTransform fill;
        [SerializeField] private GameObject unlimitedMarker;

        private bool showUnlimited;

        public float Progress { get; private set; }

        public void SetProgress(float progress)
        {
            SetProgress(progress, false);
        }

        public void SetProgress(float progress, bool showUnlimited)
        {
            Progress = progress;
            this.showUnlimited = showUnlimited;
            OnProgressUpdated();
        }

        /// <summary>
        /// Draws the current progress again.
        /// </summary>
        public void ForceUpdate()
        {
            OnProgressUpdated();
        }

        protected virtual void OnProgressUpdated()
        {
            if (fill != null)
            {
                var scale = fill.localScale;
                scale.x = Mathf.Clamp01(Progress);
                fill.localScale = scale;
            }

            if (unlimitedMarker != null)
            {
                unlimitedMarker.SetActive(showUnlimited);
            }
        }
    }
}
