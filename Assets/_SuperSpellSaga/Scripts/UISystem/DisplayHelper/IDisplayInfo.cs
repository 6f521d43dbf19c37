using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.DisplayHelper
{
    /// <summary>
    /// The part of the screen that is not covered by notches or rounded corners.
    /// </summary>
    public interface IDisplayInfo
    {
        Rect GetSafeArea();
    }
}
