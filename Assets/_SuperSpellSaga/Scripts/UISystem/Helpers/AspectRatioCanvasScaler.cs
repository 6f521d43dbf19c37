/*
 * A CanvasScaler that, on Awake or from the context menu, matches width when the screen is
 * narrower than the reference aspect ratio and height otherwise, then reapplies scaling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    [ExecuteInEditMode, DisallowMultipleComponent]
    public class AspectRatioCanvasScaler : CanvasScaler
    {
        protected override void Awake ()
        {
            this.UpdateScale();
        }

        [ContextMenu("Update scale")]
        private void UpdateScale ()
        {
            var referenceResolutionAspectRatio = this.referenceResolution.x / this.referenceResolution.y;
            var screenAspectRatio = (float)Screen.width / (float)Screen.height;
            // E.g. a 1080x1920 reference (0.5625) on a 1080x2340 screen (about 0.46) gives 0, so
            // width is matched.
            this.matchWidthOrHeight = screenAspectRatio < referenceResolutionAspectRatio ? 0f : 1f;
            this.Handle();
        }
    }
}
