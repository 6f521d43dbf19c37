/*
 * Static entry point for safe-area queries. It creates one IDisplayInfo in its static constructor
 * and forwards each GetSafeArea call to it. CreateDisplayInfo returns the Android implementation
 * on every platform.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.DisplayHelper
{
    public static class Display
    {
        private static readonly IDisplayInfo displayInfo;

        static Display()
        {
            displayInfo = CreateDisplayInfo();
        }

        public static Rect GetSafeArea()
        {
            return displayInfo.GetSafeArea();
        }

        private static IDisplayInfo CreateDisplayInfo()
        {
            return new AndroidDisplayInfo();
        }
    }
}
