/*
 * Lays out the main dialog's containers from the screen safe area, both in the editor and at
 * runtime, on Awake or from the context menu. A bottom strip is shown only when the safe area
 * starts above the screen bottom. The content spans the safe area's width and runs from its bottom
 * to the screen top, less the top container's height. The safe area container is anchored to the
 * area GetSafeAreaMinimum returns.
 */
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    [ExecuteInEditMode]
    public class MainDialogLayouter : MonoBehaviour
    {
        [SerializeField] private RectTransform safeAreaContainer;
        [SerializeField] private Vector2 referenceScreenSize;
        [SerializeField] private RectOffset safeAreaMinimum;
        [SerializeField] private RectTransform topContainer;
        [SerializeField] private RectTransform contentContainer;
        [SerializeField] private RectTransform unsafeBottomContainer;

        private void Awake()
        {
            RebuildLayout();
        }

        [ContextMenu("Rebuild layout")]
        public void RebuildLayout()
        {
            var screenSize = ScreenSafeArea.ScreenSize;
            var safeArea = ScreenSafeArea.SafeArea;

            if (safeArea.y > 0)
            {
                unsafeBottomContainer.gameObject.SetActive(true);
                unsafeBottomContainer.anchoredPosition = Vector2.zero;
                unsafeBottomContainer.sizeDelta = Vector2.zero;
                unsafeBottomContainer.anchorMin = Vector2.zero;
                // Anchors are screen fractions: for example, safeArea.y 102 on a 2436-high screen
                // gives a top anchor of about 0.042.
                unsafeBottomContainer.anchorMax = new Vector2(1, safeArea.y / screenSize.y);
            }
            else
            {
                unsafeBottomContainer.gameObject.SetActive(false);
            }

            contentContainer.pivot = new Vector2(0.5f, 0.5f);
            contentContainer.anchoredPosition = Vector2.zero;
            contentContainer.sizeDelta = new Vector2(0, 0);
            contentContainer.anchorMin = new Vector2(
                safeArea.x / screenSize.x,
                safeArea.y / screenSize.y
            );
            contentContainer.anchorMax = new Vector2(
                (safeArea.x + safeArea.width) / screenSize.x,
                1
            );
            // With the top anchor at 1, a negative offsetMax.y the size of the top container's
            // height keeps content below it; a 200-unit top bar lowers the content top by 200.
            contentContainer.offsetMax = new Vector2(
                0,
                -topContainer.rect.height
            ); // Subtract top container height

            // safeArea is reused here; the content anchors above were already taken from the raw
            // safe area.
            safeArea = ScreenSafeArea.GetSafeAreaMinimum(safeAreaMinimum, referenceScreenSize);
            ScreenSafeArea.SetAnchorsToSafeArea(safeAreaContainer, screenSize, safeArea);
        }
    }
}
