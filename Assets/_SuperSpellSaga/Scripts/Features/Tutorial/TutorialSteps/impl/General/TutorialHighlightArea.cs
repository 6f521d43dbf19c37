/*
 * Frames a highlight panel with four overlay rectangles that cover the rest of the screen. Awake
 * sizes the overlays around the panel once. Highlight then moves the panel to a world position,
 * converted to viewport coordinates, and re-anchors the overlays so they split the screen around
 * that point.
 */
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.Tutorial.TutorialSteps.impl.General
{
    public class TutorialHighlightArea : MonoBehaviour
    {
        [SerializeField] private RectTransform highlightPanel;

        [SerializeField] private RectTransform leftOverlay;
        [SerializeField] private RectTransform topOverlay;
        [SerializeField] private RectTransform rightOverlay;
        [SerializeField] private RectTransform bottomOverlay;

        private void Awake()
        {
            Setup();
        }

        private void Setup()
        {
            // A center pivot makes the half-size offsets below measure from the panel's middle.
            highlightPanel.pivot = new Vector2(0.5f, 0.5f);
            highlightPanel.localScale = Vector3.one;

            leftOverlay.sizeDelta = Vector2.zero;
            topOverlay.sizeDelta = Vector2.zero;
            rightOverlay.sizeDelta = Vector2.zero;
            bottomOverlay.sizeDelta = Vector2.zero;

            // e.g. a 200x100 panel gives (100, 50), so the left overlay stops 100 units left of
            // the anchor and starts 50 below it.
            var halfSizeDelta = highlightPanel.sizeDelta / 2;

            leftOverlay.offsetMin = new Vector2(0, -halfSizeDelta.y);
            leftOverlay.offsetMax = new Vector2(-halfSizeDelta.x, 0);

            rightOverlay.offsetMin = new Vector2(halfSizeDelta.x, 0);
            rightOverlay.offsetMax = new Vector2(0, halfSizeDelta.y);

            topOverlay.offsetMin = new Vector2(-halfSizeDelta.x, halfSizeDelta.y);
            topOverlay.offsetMax = Vector2.zero;

            bottomOverlay.offsetMin = Vector2.zero;
            bottomOverlay.offsetMax = new Vector2(halfSizeDelta.x, -halfSizeDelta.y);
        }

        public void Highlight(Vector2 position)
        {
            var cameraService = GlobalContext.GetService<Assets._SuperSpellSaga.Scripts.Features.Core.Services.CameraService>();
            var currentCamera = cameraService.GetMainCamera();
            // Viewport coordinates run from 0 to 1 across the main camera's view, so they are used
            // directly as anchors. The cast to Vector2 drops depth.
            var highlightAreaAnchor = (Vector2)currentCamera.WorldToViewportPoint(position);

            highlightPanel.anchorMin = highlightAreaAnchor;
            highlightPanel.anchorMax = highlightAreaAnchor;
            highlightPanel.anchoredPosition = Vector2.zero;

            // Each overlay anchors from a screen edge or corner to the highlight point. With the
            // point at (0.3, 0.6), the left overlay spans x 0 to 0.3 and y 0.6 to 1, and the
            // offsets from Setup push it clear of the panel.
            leftOverlay.anchorMin = new Vector2(0, highlightAreaAnchor.y);
            leftOverlay.anchorMax = new Vector2(highlightAreaAnchor.x, 1);

            rightOverlay.anchorMin = new Vector2(highlightAreaAnchor.x, 0);
            rightOverlay.anchorMax = new Vector2(1, highlightAreaAnchor.y);

            topOverlay.anchorMin = new Vector2(highlightAreaAnchor.x, highlightAreaAnchor.y);
            topOverlay.anchorMax = new Vector2(1, 1);

            bottomOverlay.anchorMin = new Vector2(0, 0);
            bottomOverlay.anchorMax = new Vector2(highlightAreaAnchor.x, highlightAreaAnchor.y);
        }
    }
}
