/*
 * Keeps a tab view and a tab bar in step. Focus changes in the view move the bar's highlight, and
 * clicks on the bar scroll the view to the chosen panel. Both are cleared on construction and then
 * listened to. Adds and removes are applied to both by the same index, so button and panel
 * positions line up as long as both change only through this controller.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class TabBarController
    {
        private readonly TabView tabView;
        private readonly TabBar  tabBar;

        private bool isInteractible = true;

        public TabBarController(TabView tabView, TabBar tabBar)
        {
            this.tabView = tabView;
            this.tabBar = tabBar;
            // Passing true destroys any panels the view collected from its content, so only tabs
            // added here remain.
            tabView.ClearTabs(true);
            tabBar.ClearButtons();

            tabView.OnTabChanged.AddListener(OnTabChanged);
            tabBar.OnTabSelected.AddListener(OnTabSelected);
        }

        public void AddTab(TabPanel panel)
        {
            tabView.AddTab(panel);
            tabBar.AddButton(panel.TabBarButton);
            // Only on adding the first tab is the highlight set to the view's focused panel: none,
            // as the view was cleared, until a tab is focused and OnTabChanged highlights it.
            if (tabView.TabCount == 1)
            {
                tabBar.SetSelectedTab(tabView.FocusedTabPanel);
            }
        }

        public void SetFocusedTab(int tab)
        {
            tabView.FocusTab(tab);
        }

        public void ClearTabs()
        {
            tabBar.ClearButtons();
            tabView.ClearTabs(true);
        }

        public void RemoveTab(int tabIndex)
        {
            tabView.RemoveTab(tabIndex);
            tabBar.RemoveButton(tabIndex);
        }

        private void OnTabChanged(int tab)
        {
            TabPanel tabPanel = tabView.GetTabAtIndex(tab);
            tabBar.SetSelectedTab(tabPanel);
        }

        private void OnTabSelected(TabPanel tab)
        {
            if (isInteractible)
            {
                var tabIndex = tabView.GetTabIndex(tab);
                // The view first jumps next to the target, so the animation covers only the last
                // step.
                tabView.JumpToClosestTabAndScroll(tabIndex);
                tab.SetVisible(true);
            }
        }

        public void SetInteractable(bool isInteractible)
        {
            this.isInteractible = isInteractible;
            // The bar keeps its own flag, so clicks are also dropped there before they reach
            // OnTabSelected.
            tabBar.SetInteractible(isInteractible);
        }
    }
}
