using UnityEngine;

namespace UnityUtilities.UI.impl
{
    public static class CanvasGroupExtensions
    {
        /// <summary>
        /// Shows the group fully and lets it take input, or hides it and lets input pass through.
        /// </summary>
        public static void SetVisible(this CanvasGroup canvasGroup, bool visible)
        {
            canvasGroup.alpha = visible ? 1f : 0f;
            canvasGroup.interactable = visible;
            canvasGroup.blocksRaycasts = visible;
        }
    }
}
