/*
 * Keeps shown only the banderole registered for the tab view's focused tab, and hides the previous
 * one whenever the focus moves. SetTabView must run before RegisterTab or any tab change, because
 * UpdateBanderole reads tabView.FocusedTabIndex. Registering and tab-change events both lead to
 * the same re-evaluation.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main
{
    public class TabBanderoleController : MonoBehaviour
    {
        [SerializeField]
        private Transform banderoleContainer;

        private TabView tabView;

        private TabBanderole activeBanderole;
        /// <summary>
        /// Starts at -1, so the first update counts as a change unless the focused index is also
        /// -1.
        /// </summary>
        private int activeTabIndex = -1;

        private Dictionary<int, TabBanderole> banderoles = new Dictionary<int, TabBanderole>();

        protected void OnDestroy()
        {
            if (tabView != null)
            {
                tabView.OnTabChanged.RemoveListener(OnTabChanged);
            }
        }

        public void SetTabView(TabView tabView)
        {
            if (this.tabView != null)
            {
                this.tabView.OnTabChanged.RemoveListener(OnTabChanged);
            }
            
            this.tabView = tabView;
            tabView.OnTabChanged.AddListener(this.OnTabChanged);
        }

        public void RegisterTab(int tabIndex, TabBanderole banderole)
        {
            banderole.transform.SetParent(banderoleContainer, false);
            // Dictionary.Add throws if this tab index is already registered.
            banderoles.Add(tabIndex, banderole);
            banderole.Hide();
            // If the focused tab was already handled with no banderole, resetting the index makes
            // UpdateBanderole treat it as changed and show the new banderole. Otherwise the equal
            // index would skip it.
            if (tabIndex == activeTabIndex)
            {
                activeTabIndex = -1;
            }
            UpdateBanderole();
        }

        private void OnTabChanged(int tabIndex)
        {
            UpdateBanderole();
        }

        private void UpdateBanderole()
        {
            int focusedTabIndex = tabView.FocusedTabIndex;
            if (focusedTabIndex != activeTabIndex)
            {
                if (activeBanderole != null)
                {
                    activeBanderole.Hide();
                }

                activeTabIndex = focusedTabIndex;
                // When the tab has no entry, TryGetValue leaves activeBanderole null, so the next
                // change has nothing to hide.
                if (banderoles.TryGetValue(focusedTabIndex, out activeBanderole))
                {
                    activeBanderole.Show();
                }
            }
        }
    }
}
