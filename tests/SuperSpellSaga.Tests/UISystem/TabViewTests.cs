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
            var root = new GameObject("tabView", typeof(RectTransform));
            root.SetActive(false);
            ((RectTransform)root.transform).sizeDelta = new Vector2(800, 600);
            var content = new GameObject("content", typeof(RectTransform)).GetComponent<RectTransform>();
            content.SetParent(root.transform, false);
            TabPanel placed = AddPanel("placed", content);
            var view = root.AddComponent<TabView>();
            typeof(TabView).GetField("content", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, content);
            view.OnTabChanged = new TabView.TabChangedEvent();

            root.SetActive(true);

            Assert.Equal(1, view.TabCount);
            Assert.Same(placed, view.FocusedTabPanel);
            Assert.True(placed.IsFocused);

            // The tab bar controller clears them and adds its own; focusing the first tab focuses it.
            view.ClearTabs(true);
            TabPanel added = AddPanel("added", root.transform);
            view.AddTab(added);
            view.FocusTab(0);
            Assert.True(added.IsFocused);
        }

        private static TabPanel AddPanel(string name, Transform parent)
        {
            var panel = new GameObject(name, typeof(RectTransform)).AddComponent<TabPanel>();
            panel.transform.SetParent(parent, false);
            return panel;
        }
    }
}
