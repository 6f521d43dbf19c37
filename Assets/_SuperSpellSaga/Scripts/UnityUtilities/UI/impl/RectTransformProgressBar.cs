using UnityEngine;

namespace UnityUtilities.UI.impl
{
    /// <summary>
    /// Progress bar that stretches its fill inside the parent by moving the fill's right anchor
    /// instead of scaling it.
    /// </summary>
    public class RectTransformProgressBar : ProgressBar
    {
        [SerializeField] private RectTransform stretchedFill;

        protected override void OnProgressUpdated()
        {
            base.OnProgressUpdated();
            if (stretchedFill != null)
            {
                var anchorMax = stretchedFill.anchorMax;
                anchorMax.x = Mathf.Clamp01(Progress);
                stretchedFill.anchorMax = anchorMax;
            }
        }
    }
}
