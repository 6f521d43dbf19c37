/*
 * Lays out tab panels end to end along a horizontal or vertical axis inside a content rect, each
 * panel sized to the viewport, and pages between them by moving the content's anchored position.
 * The focused tab index is derived from that position, and any change raises OnTabChanged. Each
 * move also culls panels, so only those within one viewport of the current position stay visible.
 * Layout is recomputed on enable, on size, hierarchy and animation changes, and whenever tabs are
 * added or removed; a DrivenRectTransformTracker marks the content and panel properties it sets.
 * FocusTab jumps instantly, while ScrollToTab animates with a DOTween tween.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class TabView : UIBehaviour
    {
        /// <summary>
        /// Its integer value, 0 or 1, is used throughout as the Vector2 component index of the
        /// paging axis.
        /// </summary>
        [SerializeField]
        private EOrientation orientation;
        /// <summary>
        /// Gap between neighbouring panels; one page stride is the viewport length plus this.
        /// </summary>
        [SerializeField]
        private float spacing;
        /// <summary>
        /// Zero or less turns every scroll into an instant FocusTab.
        /// </summary>
        [SerializeField]
        private float scrollDuration = 0.5f;
        [SerializeField]
        private Ease scrollEase;
        [SerializeField]
        private RectTransform content;

        private readonly List<TabPanel> tabPanels = new List<TabPanel>();
        /// <summary>
        /// -1 means no tab is focused; it is set to -1 on Awake and by ClearTabs.
        /// </summary>
        public int FocusedTabIndex { get; private set; }
        public bool HasFocus { get; private set; }
        public bool IsTabViewVisible { get; private set; }

        /// <summary>
        /// Null while the index is -1 or out of range.
        /// </summary>
        public TabPanel FocusedTabPanel =>
            IsValidTabIndex(FocusedTabIndex) ? tabPanels[FocusedTabIndex] : null;

        public TabView.EOrientation Orientation => orientation;
        public int TabCount => tabPanels.Count;

        public RectTransform Viewport
        {
            get
            {
                // The view's own RectTransform serves as the viewport; it is fetched on first use
                // and cached.
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        public Vector2 ContentPosition
        {
            get
            {
                return content != null ? content.anchoredPosition : Vector2.zero;
            }

            set
            {
                // Focus is re-derived from the new position and the panels are re-culled, so code
                // that moves the content through this setter keeps both up to date.
                content.anchoredPosition = value;
                UpdateFocusedTabByPosition();
                CullTabs();
            }
        }

        public Rect ContentRect => content.rect;
        public Rect ViewportRect => Viewport.rect;

        public TabChangedEvent OnTabChanged;

        private DrivenRectTransformTracker tracker;
        private Tweener runningTweener;
        private RectTransform rectTransform;

        /// <summary>
        /// Order matters. The index starts at -1 so that FocusTab(0) counts as a change, and panels
        /// must be collected and laid out before tab 0's position is computed.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            FocusedTabIndex = -1;
            IsTabViewVisible = true;
            CollectTabPanels();
            UpdateLayout();
            FocusTab(0);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLayout();
        }

        protected override void OnDisable()
        {
            tracker.Clear();
            // Clearing the tracker stops the content and panels being marked as driven while the
            // view is disabled.
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnTabChanged.RemoveAllListeners();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            UpdateLayout();
        }

        protected override void OnTransformParentChanged()
        {
            UpdateLayout();
        }

        /// <summary>
        /// Unity calls this by name when children of this transform change, so it is virtual rather
        /// than an override.
        /// </summary>
        protected virtual void OnTransformChildrenChanged()
        {
            UpdateLayout();
        }

        protected override void OnDidApplyAnimationProperties()
        {
            UpdateLayout();
        }

        /// <summary>
        /// Appends to the container without clearing it.
        /// </summary>
        public void GetTabPanels(List<TabPanel> container)
        {
            container.AddRange(tabPanels);
        }

        /// <summary>
        /// View-level focus is passed only to the current panel, followed by a re-cull.
        /// </summary>
        public void SetFocus(bool hasFocus)
        {
            if (hasFocus != HasFocus)
            {
                HasFocus = hasFocus;
                if (FocusedTabPanel != null)
                {
                    FocusedTabPanel.SetFocused(hasFocus);
                    CullTabs();
                }
            }
        }

        /// <summary>
        /// While the view is hidden, CullTabs hides every panel whatever the position.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            if (isVisible != IsTabViewVisible)
            {
                IsTabViewVisible = isVisible;
                CullTabs();
            }
        }

        public TabPanel GetTabAtIndex(int index)
        {
            if (!IsValidTabIndex(index))
            {
                return null;
            }
            return tabPanels[index];
        }

        /// <summary>
        /// Returns -1 when the panel is not in the view.
        /// </summary>
        public int GetTabIndex(TabPanel panel)
        {
            return tabPanels.IndexOf(panel);
        }

        /// <summary>
        /// A panel already present just returns its index. Otherwise it joins the end of the list
        /// and the layout is redone, but focus is not changed and nothing is re-culled.
        /// </summary>
        public int AddTab(TabPanel panel)
        {
            var existingIndex = tabPanels.IndexOf(panel);
            if (existingIndex >= 0)
            {
                return existingIndex;
            }

            // The panel is reparented under content keeping its local values; UpdateLayout then
            // places it.
            panel.TabView = this;
            tabPanels.Add(panel);
            panel.transform.SetParent(content, false);

            UpdateLayout();

            // Because ExecuteInEditMode also runs Awake, and with it CollectTabPanels, in the
            // editor, panel initialization is skipped there.
            if (Application.isPlaying)
            {
                panel.Initialize();
            }

            return tabPanels.Count - 1;
        }

        public void AddTabs(List<TabPanel> panels)
        {
            foreach (TabPanel panel in panels)
            {
                AddTab(panel);
            }
        }

        /// <summary>
        /// The panel is only dropped from the list; it is not destroyed or reparented.
        /// </summary>
        public void RemoveTab(int tabIndex)
        {
            if (IsValidTabIndex(tabIndex))
            {
                tabPanels.RemoveAt(tabIndex);
                UpdateLayout();

                // FocusedTabIndex may now point at another panel or past the end, so the focused
                // panel is refocused at its new index, or the closest tab if it was the one removed.
                // The index is cleared first, so that refocusing the same index counts as a change.
                if (FocusedTabIndex >= tabIndex)
                {
                    // Example: with tab 3 focused, removing tab 1 refocuses index 2 and moves the
                    // content to that page.
                    int focusedIndex = FocusedTabIndex;
                    FocusedTabIndex = -1;
                    FocusTab(focusedIndex > tabIndex ? focusedIndex - 1 : GetClosestTabIndex());
                }
            }
        }

        /// <summary>
        /// Without destroyPanels the panels stay parented under content but are no longer laid out
        /// or culled.
        /// </summary>
        public void ClearTabs(bool destroyPanels)
        {
            if (destroyPanels)
            {
                foreach (TabPanel tabPanel in tabPanels)
                {
                    Destroy(tabPanel.gameObject);
                }
            }
            tabPanels.Clear();
            // No tab is focused any more, as on Awake, so focusing a tab added later counts as a
            // change.
            FocusedTabIndex = -1;
            UpdateLayout();
        }

        /// <summary>
        /// Animates to the page nearest the current position, for example after a drag stops
        /// between two pages.
        /// </summary>
        public void ScrollToClosestTab()
        {
            var closestTabIndex = GetClosestTabIndex();
            ScrollToTab(closestTabIndex);
        }

        public void FocusClosestTab()
        {
            var closestTabIndex = GetClosestTabIndex();
            FocusTab(closestTabIndex);
        }

        /// <summary>
        /// Moves the content instantly to the page for index, ignoring the already-focused index
        /// and invalid ones. The old panel is unfocused and OnTabChanged fires before culling, and
        /// only then is the new panel told. With triggerFocus false the new panel is never told,
        /// which JumpToClosestTabAndScroll uses for its in-between tab.
        /// </summary>
        public void FocusTab(int index, bool triggerFocus = true)
        {
            if (index != FocusedTabIndex && IsValidTabIndex(index))
            {
                var position = GetContentPositionForTab(index);
                content.anchoredPosition = position;
                UpdateFocusedTab(index, false);
                CullTabs();

                if (triggerFocus)
                {
                    InformFocusedTab();
                }
            }
        }

        /// <summary>
        /// Animates the content to the page for index. The focused index switches as the scroll
        /// starts and the new panel is told at once; OnScrollCompleted tells it again, which
        /// SetFocused ignores as no change. An invalid index, such as ScrollToNextTab on the last
        /// tab, scrolls to the nearest page instead.
        /// </summary>
        public void ScrollToTab(int index)
        {
            if (scrollDuration <= 0)
            {
                FocusTab(index);
                return;
            }

            if (IsValidTabIndex(index))
            {
                // A running scroll is killed first, and focus then follows from where it stopped
                // before moving to the new target.
                StopScrolling();
                UpdateFocusedTab(index, true);

                Vector2 position = GetContentPositionForTab(index);
                runningTweener = content
                    .DOAnchorPos(position, scrollDuration)
                    .SetEase(scrollEase)
                    .OnUpdate(OnScrollUpdate)
                    .OnComplete(OnScrollCompleted);
            }
            else
            {
                ScrollToClosestTab();
            }
        }

        /// <summary>
        /// Jumps instantly, unfocused, to the target's neighbour on the side of the current tab,
        /// then animates the last step. Example: focused 0, target 4 jumps to 3 and scrolls to 4;
        /// focused 5, target 2 jumps to 3. When the tabs are adjacent the neighbour is the current
        /// tab, so FocusTab ignores it and only the scroll runs.
        /// </summary>
        public void JumpToClosestTabAndScroll(int index)
        {
            if (scrollDuration <= 0)
            {
                FocusTab(index);
                return;
            }

            if (index != FocusedTabIndex && IsValidTabIndex(index))
            {
                var closestIndex = FocusedTabIndex > index ?
                    index + 1 : index - 1;
                FocusTab(closestIndex, triggerFocus: false);
                ScrollToTab(index);
            }
        }

        public void StopScrolling()
        {
            if (runningTweener != null && runningTweener.IsActive())
            {
                // Killing the tween leaves the content mid-way and does not run OnScrollCompleted,
                // so focus is re-derived from where the content stopped.
                runningTweener.Kill();
                runningTweener = null;
                UpdateFocusedTabByPosition();
            }
        }

        public void ScrollToNextTab()
        {
            ScrollToTab(FocusedTabIndex + 1);
        }

        public void ScrollToPreviousTab()
        {
            ScrollToTab(FocusedTabIndex - 1);
        }

        public bool IsValidTabIndex(int index)
        {
            return index >= 0 && index < tabPanels.Count;
        }

        /// <summary>
        /// A tab counts as visible while the content is no more than one viewport length from that
        /// tab's page, so both neighbours show during a scroll between them. Example: with viewport
        /// 800 and spacing 20, tab 1's page is at -820, and with the content at 0 the offset 820
        /// exceeds 800, so tab 1 is hidden. With spacing 0 it would sit exactly at 800 and still
        /// show.
        /// </summary>
        public bool IsTabVisible(int index)
        {
            int intOrientation = (int)orientation;
            var contentPos = GetContentPositionForTab(index)[intOrientation];
            var tabOffset = Mathf.Abs(content.anchoredPosition[intOrientation] - contentPos);
            var threshold = Viewport.rect.size[intOrientation];
            return tabOffset <= threshold;
        }

        /// <summary>
        /// Divides the axis coordinate by the negative stride, rounds to the nearest page and
        /// clamps to the tab range. Example: with viewport 800 and spacing 20 the stride is -820,
        /// so position -1300 gives about 1.59, which rounds to tab 2.
        /// </summary>
        public int GetTabIndexForPosition(Vector2 position)
        {
            int intOrientation = (int)orientation;
            var tabIndex = Mathf.RoundToInt(position[intOrientation] /
                (-Viewport.rect.size[intOrientation] - spacing));

            return Mathf.Clamp(tabIndex, 0, tabPanels.Count - 1);
        }

        /// <summary>
        /// Keeps the current cross-axis coordinate and sets the paging axis to index times the
        /// negative stride, since the content moves backwards to bring later tabs into view.
        /// Example: tab 2 with viewport 800 and spacing 20 gives -1640. An invalid index gives
        /// Vector2.zero.
        /// </summary>
        public Vector2 GetContentPositionForTab(int index)
        {
            if (IsValidTabIndex(index))
            {
                var contentPos = content.anchoredPosition;
                int intOrientation = (int)orientation;
                contentPos[intOrientation] = (-Viewport.rect.size[intOrientation] - spacing) *
                    index;
                return contentPos;
            }
            return Vector2.zero;
        }

        /// <summary>
        /// The nearest page to where the content sits now, tween or drag included.
        /// </summary>
        public int GetClosestTabIndex()
        {
            return GetTabIndexForPosition(content.anchoredPosition);
        }

        private void OnScrollUpdate()
        {
            CullTabs();
        }

        /// <summary>
        /// Runs only when the tween finishes on its own, not when it is killed.
        /// </summary>
        private void OnScrollCompleted()
        {
            InformFocusedTab();
            CullTabs();
        }

        /// <summary>
        /// Used after the position changes directly, so the new panel is told at once.
        /// </summary>
        private void UpdateFocusedTabByPosition()
        {
            int closestTabIndex = GetClosestTabIndex();
            UpdateFocusedTab(closestTabIndex, informTab: true);
        }

        /// <summary>
        /// The old panel is unfocused before the index moves, and OnTabChanged fires last, after
        /// any telling, with the new index.
        /// </summary>
        private void UpdateFocusedTab(int tab, bool informTab)
        {
            if (tab != FocusedTabIndex)
            {
                if (IsValidTabIndex(FocusedTabIndex))
                {
                    tabPanels[FocusedTabIndex].SetFocused(false);
                }

                FocusedTabIndex = tab;

                if (informTab)
                {
                    InformFocusedTab();
                }

                OnTabChanged.Invoke(FocusedTabIndex);
            }
        }

        /// <summary>
        /// Expects FocusedTabIndex to point at a listed panel.
        /// </summary>
        private void InformFocusedTab()
        {
            tabPanels[FocusedTabIndex].SetFocused(true);
        }

        /// <summary>
        /// Sets every panel's visibility on each call; TabPanel acts only on real changes, so
        /// repeated culls during a tween stay cheap.
        /// </summary>
        private void CullTabs()
        {
            for (int index = 0; index < tabPanels.Count; index++)
            {
                var isTabVisible = IsTabViewVisible && IsTabVisible(index);
                tabPanels[index].SetVisible(isTabVisible);
            }
        }

        /// <summary>
        /// Adds only active direct children of content that carry a TabPanel, in sibling order;
        /// each add redoes the layout.
        /// </summary>
        private void CollectTabPanels()
        {
            if (content == null)
            {
                return;
            }

            for (int i = 0; i < content.childCount; i++)
            {
                Transform child = content.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    TabPanel panel = child.GetComponent<TabPanel>();
                    if (panel != null)
                    {
                        AddTab(panel);
                    }
                }
            }
        }

        /// <summary>
        /// The content is pinned to the view's start on the paging axis and stretched across the
        /// other, sized to hold every page plus the gaps between them. Each panel gets the
        /// viewport's full size and is placed at its page offset. Example: 3 horizontal tabs with
        /// viewport width 800 and spacing 20 give content width 2440, with panel centres at x 400,
        /// 1220 and 2040 from the content's start edge.
        /// </summary>
        private void UpdateLayout()
        {
            if (content == null)
            {
                return;
            }

            // Driven properties are registered again from scratch on each pass, so panels that
            // have been removed are no longer tracked.
            tracker.Clear();
            tracker.Add(this, content,
                DrivenTransformProperties.AnchorMin |
                DrivenTransformProperties.AnchorMax |
                DrivenTransformProperties.Pivot |
                DrivenTransformProperties.AnchoredPosition |
                DrivenTransformProperties.SizeDelta);

            int intOrientation = (int)orientation;
            // The cross axis: 0 maps to 1 and 1 maps to 0.
            int oppOrientation = (intOrientation + 1) % 2;

            var viewportRect = Viewport.rect;
            Vector2 contentSize = Vector2.zero;
            contentSize[intOrientation] = tabPanels.Count * viewportRect.size[intOrientation];
            // Gaps sit only between tabs, so there is one fewer than the tab count.
            if (tabPanels.Count > 1)
            {
                contentSize[intOrientation] += spacing * (tabPanels.Count - 1);
            }
            content.sizeDelta = contentSize;

            // Pivot at the start edge on the paging axis and centred across it, so local positions
            // count from the content's start.
            var horizontalPivot = Vector2.zero;
            horizontalPivot[oppOrientation] = 0.5f;
            content.pivot = horizontalPivot;

            // Anchors span the full parent across the paging axis but collapse to its start along
            // it, so sizeDelta gives the content's length and fills the cross axis.
            content.anchorMin = Vector2.zero;
            var horizontalAnchorMax = Vector2.one;
            horizontalAnchorMax[intOrientation] = 0;
            content.anchorMax = horizontalAnchorMax;

            // tabPos walks the page offsets, and the content's cross-axis offset is reset so it
            // stays centred.
            var tabPos = new Vector2(0, 0);
            var contentPos = content.anchoredPosition;
            contentPos[oppOrientation] = 0;
            content.anchoredPosition = contentPos;

            foreach (TabPanel tabPanel in tabPanels)
            {
                var tabRect = tabPanel.RectTransform;
                var tabSize = tabRect.sizeDelta;
                var tabDriven = DrivenTransformProperties.AnchoredPosition |
                    DrivenTransformProperties.AnchorMin |
                    DrivenTransformProperties.AnchorMax |
                    DrivenTransformProperties.SizeDelta;
                tabSize[intOrientation] = viewportRect.size[intOrientation];
                tabSize[oppOrientation] = viewportRect.size[oppOrientation];

                Vector2 tabPivot = Vector2.zero;
                tabPivot[oppOrientation] = 0.5f;
                // The panel pivot is always centred, so adding half a viewport to the page offset
                // puts the panel's centre mid-page.
                tabRect.pivot = new Vector2(0.5f, 0.5f);
                tabRect.anchorMin = tabPivot;
                tabRect.anchorMax = tabPivot;
                tabRect.sizeDelta = tabSize;

                Vector3 abSize3d = new Vector3();
                abSize3d[intOrientation] = tabPos[intOrientation] +
                    viewportRect.size[intOrientation] * tabRect.pivot[intOrientation];
                abSize3d[oppOrientation] = tabPos[oppOrientation];
                tabRect.localPosition = abSize3d;

                // Advances by one stride: the viewport length plus spacing.
                tabPos[intOrientation] += viewportRect.size[intOrientation] + spacing;

                tracker.Add(this, tabRect, tabDriven);
            }
        }

        [System.Serializable]
        public class TabChangedEvent : UnityEvent<int> { }

        public enum EOrientation
        {
            Horizontal = 0,
            Vertical = 1
        }
    }
}
