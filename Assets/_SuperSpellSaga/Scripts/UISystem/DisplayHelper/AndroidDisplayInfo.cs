/*
 * Computes the Android safe area by calling four static inset methods on a Java class and
 * shrinking the full screen rect by those insets. The result is cached on the first GetSafeArea
 * call. If a Java call throws, the exception is logged and the full screen rect is returned
 * instead, and that fallback is cached as well.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.DisplayHelper
{
    public class AndroidDisplayInfo : IDisplayInfo
    {
        /// <summary>
        /// Null until the first query; after that the value is never recomputed, even if the screen
        /// size or orientation changes.
        /// </summary>
        private Nullable<Rect> safeArea;

        public Rect GetSafeArea()
        {
            if (!this.safeArea.HasValue)
            {
                this.safeArea = BuildSafeAreaRect();
            }

            return this.safeArea.Value;
        }

        private Rect BuildSafeAreaRect()
        {
            var screenSize = new Rect(0, 0, Screen.width, Screen.height);
            try
            {
                using (var displayInfoClass = new AndroidJavaClass("com.galbezo.core.DisplayInfo"))
                {
                    var bottom = displayInfoClass.CallStatic<int>("getSafeInsetBottom");
                    var left = displayInfoClass.CallStatic<int>("getSafeInsetLeft");
                    var top = displayInfoClass.CallStatic<int>("getSafeInsetTop");
                    var right = displayInfoClass.CallStatic<int>("getSafeInsetRight");

                    // Rect origin is bottom-left, so x is the left inset and y the bottom inset;
                    // e.g. a 1080x2340 screen with top 80 and bottom 40 gives (0, 40, 1080, 2220).
                    screenSize = new Rect(left, bottom, Screen.width - left - right, Screen.height - top - bottom);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return screenSize;
        }
    }
}
