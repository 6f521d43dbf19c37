/*
 * Builds a scrollable world map out of one AreaWorld instance. The instance is placed under a
 * separate container object that follows a UI RectTransform, and both are scaled to match the
 * canvas. Around the instance, the widget builds the helpers that callers reach through its
 * properties: scroller, position getter, input controller and lookup. It also creates one UI
 * controller per area map. SetState applies a new AreaWorldState to the scroll area, the container
 * position and every map controller. Scrolling then moves the container again. Culling runs only
 * while the map is visible and after a state has been set. InitializeWidget must build the world
 * before the UI, the input and the scroll listener, because all of them use worldInstance.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Controllers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.Components;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.World.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.World {
    public class AreaWorldWidget : AWidget {
        [SerializeField] private PreloadConfig config;
        [SerializeField] private float worldZOffset = 10;
        [SerializeField] private AreaWorld worldPrefab;
        [SerializeField] private AreaWorldWidgetFactory.Prefabs prefabs;
        [SerializeField] private Canvas canvas;
        [SerializeField] private RectTransform viewport;
        [SerializeField] private RectTransform aspectRatioIndependentPoint;
        [SerializeField] private RectTransform aspectRatioDependentPoint;
        [SerializeField] private ScrollRectScroller scroller;
        [SerializeField] private RectTransform uiContainer;
        [SerializeField] private AreaWorldInputComponent inputComponent;

        /// <summary>
        /// Created once in SetupWorld and shared by every helper built around it.
        /// </summary>
        private AreaWorld worldInstance;
        private AreaWorldCulling culling;
        /// <summary>
        /// A separate scene object that follows uiContainer. It is not a child of this widget.
        /// </summary>
        private TransformFollower worldContainer;
        private List<AreaMapUIController> areaMapControllers;

        public AreaWorldState State { get; private set; }
        public AreaWorldScroller Scroller { get; private set; }
        public AreaWorldPositionGetter PositionGetter { get; private set; }
        public AreaWorldInputController InputController { get; private set; }
        /// <summary>
        /// Starts true after SetupWorld. It decides whether SetState and scrolling run culling.
        /// </summary>
        public bool IsMapVisible { get; private set; }

        public AreaWorldLookUp WorldLookUp => worldInstance.LookUp;

        #region Commons
        protected override void InitializeWidget() {
            base.InitializeWidget();

            SetupWorld();
            SetupUI();
            SetupInput();

            // Subscribed last, because OnScrolled needs worldContainer and culling, which are
            // built above.
            scroller.ScrollRect.onValueChanged.AddListener(OnScrolled);
        }

        protected override void DestroyWidget() {
            base.DestroyWidget();

            // The world container is not parented to the widget, so it has to be destroyed
            // explicitly or it would outlive the widget.
            if (worldContainer != null)
                Destroy(worldContainer.gameObject);
        }

        public void SetMapVisible(bool isVisible) {
            // Repeated calls with the same value do nothing, so the canvas and the world are
            // toggled only on a real change.
            if (isVisible == IsMapVisible) return;
            IsMapVisible = isVisible;
            canvas.enabled = isVisible;

            if (worldInstance != null)
                worldInstance.SetVisible(isVisible);
        }

        #endregion

        private void SetupWorld() {
            // A new root object holds the world. TransformFollower keeps it placed on uiContainer,
            // and UpdatePosition moves it there after any scroll or state change.
            worldContainer = new GameObject("[WorldContainer]").AddComponent<TransformFollower>();
            worldContainer.Target = uiContainer;

            worldInstance = Instantiate(worldPrefab, worldContainer.transform, false);
            worldInstance.ZOffset = worldZOffset;
            worldInstance.SetVisible(true);
            worldInstance.Initialize();

            culling = new AreaWorldCulling(worldInstance, viewport);
            culling.PreloadSize = GetPreloadSize();
            // Every area except the current one is culled, based on the area check below.
            culling.AreaCullPredicate = ShouldAreaBeCulled;

            Scroller = new AreaWorldScroller(scroller, worldInstance);
            PositionGetter = new AreaWorldPositionGetter(worldInstance.LookUp);

            // The scale has to be set before the first position update so the container lines up
            // with the scaled UI.
            UpdateMapScale();
            worldContainer.UpdatePosition();

            // Matches the SetVisible(true) call above, so a later SetMapVisible(true) is a no-op.
            IsMapVisible = true;
        }

        private bool ShouldAreaBeCulled(AreaDefinition area) {
            // With no state set yet, every area is culled. Otherwise only the area whose id equals
            // State.AreaId is kept; for example, AreaId 3 keeps only area 3.
            return State == null || State.AreaId != (int) area.Id;
        }

        private void SetupUI() {
            areaMapControllers = new List<AreaMapUIController>();
            var widgetFactory = new AreaWorldWidgetFactory(prefabs, worldInstance.UiContainer);

            // Each map gets its own controller, and all of them share one widget factory that
            // parents to the world's UI container.
            for (int i = 0; i < worldInstance.Maps.Count; i++) {
                var mapUIController = new AreaMapUIController(worldInstance.Maps[i], widgetFactory);
                areaMapControllers.Add(mapUIController);
            }
        }

        private void SetupInput() {
            InputController = new AreaWorldInputController(worldInstance, inputComponent);
        }

        public void SetState(AreaWorldState state) {
            State = state;
            Scroller.UpdateScrollArea(state.AreaId);
            // The container moves after the scroll area changes, so culling below measures against
            // the new position.
            worldContainer.UpdatePosition();

            foreach (var controller in areaMapControllers) {
                controller.SetState(state);
            }

            // Unlike scrolling, this path needs no null check on State, because State was assigned
            // a few lines above.
            if (IsMapVisible)
                culling.Cull();
        }

        /// <summary>
        /// Can also be run from the inspector context menu to redo the scaling.
        /// </summary>
        [ContextMenu("Rescale Map")]
        private void UpdateMapScale() {
            var rootCanvas = this.GetRootCanvas();

            // Starts from the root canvas's world scale times its reference pixels per unit; for
            // example, 0.5 × 100 gives 50.
            float pixelsPerUnit = (rootCanvas.transform.localScale.x) * rootCanvas.referencePixelsPerUnit;

            float independentDistance = Mathf.Abs(aspectRatioIndependentPoint.position.x - aspectRatioDependentPoint.position.x);
            // The part of the width that depends on aspect ratio shrinks the scale. For example,
            // with the independent point at x 2, the dependent point at x 1 and the widget at x 0:
            // the distance is 1 and the ratio is 1 − 1/2 = 0.5, so 50 becomes 25.
            float rationDependentPart = 1 - independentDistance / Mathf.Abs(aspectRatioIndependentPoint.position.x - transform.position.x);
            pixelsPerUnit = pixelsPerUnit * rationDependentPart;

            var scale = Vector3.one * pixelsPerUnit;

            // The world and its UI overlay get the same uniform scale, so world elements and their
            // widgets stay aligned.
            worldContainer.transform.localScale = scale;
            uiContainer.localScale = scale;

            // Input receives the same factor, so screen drags turn into world movement at the
            // scale that was applied.
            inputComponent.SetAspectRatioScaling(pixelsPerUnit);
        }

        #region Scroll

        private void OnScrolled(Vector2 delta) {
            worldContainer.UpdatePosition();

            // Scrolling before the first SetState only moves the container; it does not cull.
            if (IsMapVisible && State != null)
                culling.Cull();
        }

        #endregion

        #region Configuration

        public float GetPreloadSize() {
            // Read once in SetupWorld for culling.PreloadSize; the value comes from the Android
            // field of config.
            return config.AndroidPreloadSize;
        }

        [Serializable]
        private class PreloadConfig {
            public float IOSPreloadSize;
            public float AndroidPreloadSize;
        }

        #endregion
    }
}
