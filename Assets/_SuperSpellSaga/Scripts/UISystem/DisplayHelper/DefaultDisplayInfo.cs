/*
 * Returns Unity's Screen.safeArea directly, with no caching.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.DisplayHelper
{
    public class DefaultDisplayInfo : IDisplayInfo
    {
        public Rect GetSafeArea()
        {
            return Screen.safeArea;
        }
    }
}
