using UnityEngine;
using UnityEngine.UI.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Extensions
{
    /// <summary>
    /// Helpers for ScrollSnapBase that set its page and container position directly.
    /// </summary>
    public static class ScrollSnapExtensions
    {
        /// <summary>
        /// Instead of doing a lerp, this method immediately switches to a nearby page which smoothly transitions to the target screen. 
        /// </summary>
        public static void JumpToClosestAndGoToTargetScreen(this ScrollSnapBase scrollSnap, int screenIndex)
        {
            // Out-of-range indices are ignored without any message.
            if (screenIndex <= scrollSnap._screens - 1 && screenIndex >= 0)
            {
                // The neighbour lies on the side of the current page. For current page 0 and
                // target 3, it snaps to 2 and then animates one page; when the target equals the
                // current page it snaps to target + 1, which is out of range on the last page and
                // then skipped.
                var closestScreenIndex = scrollSnap._currentPage < screenIndex ? screenIndex - 1 : screenIndex + 1;
                scrollSnap.GoImmediatelyToScreen(closestScreenIndex);
                scrollSnap.GoToScreen(screenIndex);
            }
        }

        /// <summary>
        /// Performs an immediate snap to the targeted screen.
        /// </summary>
        public static void GoImmediatelyToScreen(this ScrollSnapBase scrollSnap, int screenIndex)
        {
            if (screenIndex <= scrollSnap._screens - 1 && screenIndex >= 0)
            {
                // CurrentPage is set before the container moves so ScreenChange reports the new
                // page.
                scrollSnap.CurrentPage = screenIndex;
                Vector3 newPosition = Vector3.zero;
                scrollSnap.GetPositionforPage(screenIndex, ref newPosition);
                scrollSnap._screensContainer.localPosition = newPosition;
                scrollSnap.ScreenChange();
            }
        }

        /// <summary>
        /// Is used as a wrapper until the ScrollSnap library has direct support for a method like this.
        /// </summary>
        public static void AddChild(this ScrollSnapBase scrollSnap, GameObject gameObject, bool worldPositionStays)
        {
            // Only the vertical and horizontal types are handled; any other ScrollSnapBase leaves
            // the object unadded.
            var vertical = scrollSnap as VerticalScrollSnap;
            if (vertical != null)
            {
                vertical.AddChild(gameObject, worldPositionStays);
                return;
            }

            var horizontal = scrollSnap as HorizontalScrollSnap;
            if (horizontal != null)
            {
                horizontal.AddChild(gameObject, worldPositionStays);
                return;
            }
        }
    }
}
