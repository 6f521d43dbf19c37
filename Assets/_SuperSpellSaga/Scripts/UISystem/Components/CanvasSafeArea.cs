/*
 * Fits the attached RectTransform's anchors to the screen's safe area, as given by ScreenSafeArea,
 * so UI under it stays inside that area. Any side can be pushed back out to the screen edge with
 * the ignore flags. The resulting rect then goes through ScreenSafeArea.GetSafeAreaMinimum with
 * minimumOffset and referenceScreenSize before the anchors are set. It runs in Awake, in edit mode
 * too, and from the context menu; ResizeToParent instead stretches the rect over its parent.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;
using ContextMenu = UnityEngine.ContextMenu;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Components
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class CanvasSafeArea : MonoBehaviour
    {
        [SerializeField] private RectOffset minimumOffset = new RectOffset();
        [SerializeField] private Vector2 referenceScreenSize = new Vector2(1125, 2436);

        [SerializeField] private bool ignoreTop = false;
        [SerializeField] private bool ignoreBottom = false;
        [SerializeField] private bool ignoreLeft = false;
        [SerializeField] private bool ignoreRight = false;

        private void Awake()
        {
            ResizeToSafeArea();
        }

        [ContextMenu("Resize to parent")]
        public void ResizeToParent()
        {
            var rt = transform as RectTransform;

            // Anchoring to the full parent with a zero sizeDelta makes the rect exactly the
            // parent's size; anchoredPosition is left unchanged.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.sizeDelta = Vector2.zero;
        }

        [ContextMenu("Resize to safe area")]
        public void ResizeToSafeArea()
        {
            var safeArea = ScreenSafeArea.SafeArea;
            var screenSize = ScreenSafeArea.ScreenSize;

            if (ignoreLeft)
            {
                // Keeps the right edge fixed while moving the left edge to 0: x 40 and width 1000
                // become x 0 and width 1040.
                safeArea.width += safeArea.x;
                safeArea.x = 0;
            }

            if (ignoreRight)
            {
                // This is the gap between the safe area's right edge and the screen's right edge,
                // for example 1125 - 1040 - 0 = 85; adding it makes the rect reach the screen
                // edge.
                var realWidth = screenSize.x - safeArea.width - safeArea.x;
                safeArea.width += realWidth;
            }

            if (ignoreTop)
            {
                // Screen y grows upward, so this is the gap above the safe area's top edge.
                var realHeight = screenSize.y - safeArea.height - safeArea.y;
                safeArea.height += realHeight;
            }

            if (ignoreBottom)
            {
                safeArea.height += safeArea.y;
                safeArea.y = 0;
            }

            safeArea = ScreenSafeArea.GetSafeAreaMinimum(screenSize, safeArea, minimumOffset, referenceScreenSize);

            ScreenSafeArea.SetAnchorsToSafeArea(transform as RectTransform, ScreenSafeArea.ScreenSize, safeArea);
        }
    }
}
