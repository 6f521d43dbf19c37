/*
 * Holds the screen size and safe area, captured once in the static constructor from
 * Display.GetSafeArea and the Screen size. It exposes helpers that anchor RectTransforms to that
 * area or shrink it by minimum margins. The captured area can be replaced by an override: it is
 * turned into fractions of the screen, compared with each override's original fractions, and on an
 * exact match replaced by the override's fractions scaled back to pixels. UpdateSafeArea is called
 * only from the static constructor, so later screen changes are not picked up.
 */
using Galbezo.Scripts.Logger;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Helpers
{
    public static class ScreenSafeArea
    {
        private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ScreenSafeArea));

        private static Vector2 screenSize;
        private static Rect safeArea;
        /// <summary>
        /// Each override stores both rects already turned into screen fractions, so one entry
        /// applies to any resolution with the same proportions.
        /// </summary>
        private static readonly SafeAreaOverride[] overrides;

        static ScreenSafeArea()
        {
            overrides = new SafeAreaOverride[]
            {
                    new SafeAreaOverride(new Vector2(1125f, 2436f), new Rect(0f, 102f, 1125f, 2202f), new Rect(0f, 80f, 1125f, 2255f)),
            };
            UpdateSafeArea(Assets._SuperSpellSaga.Scripts.UISystem.DisplayHelper.Display.GetSafeArea(), new Vector2(Screen.width, Screen.height), enableOverride: true);
        }

        private static void UpdateSafeArea(Rect currentSafeArea, Vector2 currentScreenSize, bool enableOverride)
        {
            screenSize = currentScreenSize;
            safeArea = currentSafeArea;

            if (enableOverride == true)
            {
                var relativeSafeArea = TransformToRelativeSafeArea(currentSafeArea, currentScreenSize);

                foreach (var safeAOverride in overrides)
                {
                    // Rect equality compares each float exactly, so the reported area must be
                    // precisely proportional to the override's original for it to apply.
                    if (safeAOverride.OriginalSafeArea == relativeSafeArea)
                    {
                        // Worked example: on a 1125x2436 screen reporting (0, 102, 1125, 2202),
                        // the match yields about (0, 80, 1125, 2255).
                        safeArea.x = safeAOverride.OverrideSafeArea.x * currentScreenSize.x;
                        safeArea.y = safeAOverride.OverrideSafeArea.y * currentScreenSize.y;

                        safeArea.width = safeAOverride.OverrideSafeArea.width * currentScreenSize.x;
                        safeArea.height = safeAOverride.OverrideSafeArea.height * currentScreenSize.y;

                        LOGGER.LogInfo("Safe Area overriden: {0} -> {1}", currentSafeArea, safeArea);
                        break;
                    }
                }
            }
        }

        private static Rect TransformToRelativeSafeArea(Rect safeArea, Vector2 screenSize)
        {
            Rect area = new Rect();

            area.x = safeArea.x / screenSize.x;
            area.y = safeArea.y / screenSize.y;

            area.width = safeArea.width / screenSize.x;
            area.height = safeArea.height / screenSize.y;

            return area;
        }

        public static Rect SafeArea { get { return safeArea; } }
        public static Vector2 ScreenSize { get { return screenSize; } }

        public static void SetAnchorsToSafeArea(RectTransform rectTransform)
        {
            SetAnchorsToSafeArea(rectTransform, ScreenSafeArea.ScreenSize, ScreenSafeArea.SafeArea);
        }

        public static void SetAnchorsToSafeArea(RectTransform rectTransform, Vector2 screenSize, Rect safeArea)
        {
            // Anchors are the safe area's corners divided by the screen size, e.g. (0, 80, 1125,
            // 2255) on 1125x2436 gives anchorMin (0, 0.033) and anchorMax (1, 0.959).
            var anchorMin = safeArea.position;
            var anchorMax = safeArea.position + safeArea.size;

            anchorMin.x /= screenSize.x;
            anchorMin.y /= screenSize.y;
            anchorMax.x /= screenSize.x;
            anchorMax.y /= screenSize.y;

            // Zero sizeDelta makes the rect's size match the anchor box exactly.
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchorMin = anchorMin;
            rectTransform.anchorMax = anchorMax;
        }

        public static Rect GetSafeAreaMinimum(RectOffset minimumOffset, Vector2 referenceResolution)
        {
            return GetSafeAreaMinimum(ScreenSafeArea.ScreenSize, ScreenSafeArea.SafeArea, minimumOffset, referenceResolution);
        }

        public static Rect GetSafeAreaMinimum(Vector2 screenSize, Rect safeArea, RectOffset minimumOffset, Vector2 referenceScreenSize)
        {
            var result = new Rect(safeArea);
            var normalizeMinimumOffset = new RectOffset();
            // Margins are given at the reference resolution and scaled to pixels, e.g. left 40 at
            // reference width 1080 on a 1125-wide screen rounds to 42.
            normalizeMinimumOffset.left = Mathf.RoundToInt(minimumOffset.left / referenceScreenSize.x * screenSize.x);
            normalizeMinimumOffset.right = Mathf.RoundToInt(minimumOffset.right / referenceScreenSize.x * screenSize.x);
            normalizeMinimumOffset.top = Mathf.RoundToInt(minimumOffset.top / referenceScreenSize.y * screenSize.y);
            normalizeMinimumOffset.bottom = Mathf.RoundToInt(minimumOffset.bottom / referenceScreenSize.y * screenSize.y);

            // The left and bottom edges take whichever is larger, the safe-area inset or the
            // scaled margin.
            result.x = Mathf.Max(safeArea.x, normalizeMinimumOffset.left);
            result.y = Mathf.Max(safeArea.y, normalizeMinimumOffset.bottom);
            // The right and top edges are clamped to both the safe area and the minimum offsets,
            // so the result stays within the safe area.
            result.width = Mathf.Min(safeArea.xMax, screenSize.x - normalizeMinimumOffset.right) - result.x;
            result.height = Mathf.Min(safeArea.yMax, screenSize.y - normalizeMinimumOffset.top) - result.y;

            return result;
        }

        public static bool HasSafeArea()
        {
            // An inset on any side counts; a safe area equal to the full screen returns false.
            return SafeArea.x > 0f || SafeArea.y > 0f || SafeArea.width < ScreenSize.x || SafeArea.height < ScreenSize.y;
        }

        private struct SafeAreaOverride
        {
            public readonly Rect OriginalSafeArea;
            public readonly Rect OverrideSafeArea;

            public SafeAreaOverride(Vector2 referenceScreenSize,
                Rect originalSafeArea, Rect overrideSafeArea)
            {
                this.OriginalSafeArea = ScreenSafeArea.TransformToRelativeSafeArea(originalSafeArea, referenceScreenSize);
                this.OverrideSafeArea = ScreenSafeArea.TransformToRelativeSafeArea(overrideSafeArea, referenceScreenSize);
            }
        }
    }
}
