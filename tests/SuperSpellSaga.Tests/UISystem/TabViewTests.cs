using System.Collections.Generic;
using System.Reflection;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using UnityEngine;
using Xunit;

namespace SuperSpellSaga.Tests.UISystem
{
    /// <summary>
    /// A tab view with its content, its panels placed as a prefab places them or added as the tab
    /// bar controller adds them.
    /// </summary>
    public class TabViewTests
    {
        [Fact]
        public void PanelsPlacedUnderTheContentAreTakenAndTheFirstIsFocusedAsAfterClearing()
        {
            TabView view = CreateView(placedPanels: 1);
            TabPanel placed = view.transform.GetChild(0).GetChild(0).GetComponent<TabPanel>();

            Assert.Equal(1, view.TabCount);
            Assert.Same(placed, view.FocusedTabPanel);
            Assert.True(placed.IsFocused);

            // The tab bar controller clears them and adds its own; focusing the first tab focuses it.
            view.ClearTabs(true);
            TabPanel added = AddPanel("added", view.transform);
            view.AddTab(added);
            view.FocusTab(0);
            Assert.True(added.IsFocused);
        }

        [Fact]
        public void RemovingATabKeepsTheFocusOnTheFocusedPanelOrMovesItToTheNextOne()
        {
            TabView view = CreateView();
            var panels = new TabPanel[4];
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i] = AddPanel("tab" + i, view.transform);
                view.AddTab(panels[i]);
            }
            var changes = new List<int>();
            view.OnTabChanged.AddListener(changes.Add);

            // A tab before the focused one: the focused panel keeps the focus at its new index.
            view.FocusTab(2);
            view.RemoveTab(0);
            Assert.Same(panels[2], view.FocusedTabPanel);

            // The focused tab in the middle: the next panel takes its place and the focus.
            view.RemoveTab(1);
            Assert.Same(panels[3], view.FocusedTabPanel);
            Assert.True(panels[3].IsFocused);
            Assert.Equal(new[] { 2, 1, 1 }, changes);
        }

        private static TabView CreateView(int placedPanels = 0)
        {
            var root = new GameObject("tabView", typeof(RectTransform));
            root.SetActive(false);
            ((RectTransform)root.transform).sizeDelta = new Vector2(800, 600);
            var content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(root.transform, false);
            for (int i = 0; i < placedPanels; i++)
            {
                AddPanel("placed" + i, content);
            }
            var view = root.AddComponent<TabView>();
            typeof(TabView).GetField("content", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, content);
            view.OnTabChanged = new TabView.TabChangedEvent();
            root.SetActive(true);
            return view;
        }

        private static TabPanel AddPanel(string name, Transform parent)
        {
            var panel = new GameObject(name, typeof(RectTransform)).AddComponent<TabPanel>();
            panel.transform.SetParent(parent, false);
            return panel;
        }
    }
}
