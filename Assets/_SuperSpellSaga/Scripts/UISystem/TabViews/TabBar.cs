/*
 * Holds a row of tab buttons, parents each under this transform and listens to its click event. A
 * click selects the clicked tab's button, deselects the rest and raises OnTabSelected, unless
 * interaction is switched off, in which case the click is dropped. Removing or clearing buttons
 * first detaches the listener, then destroys the button's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class TabBar : MonoBehaviour
    {
        /// <summary>
        /// Kept in add order, so an index here matches the index of the same tab in the view as
        /// long as both lists change together.
        /// </summary>
        private readonly List<TabBarButton> buttons = new List<TabBarButton>();
        private bool isInteractable = true;
        public int ItemCount => buttons.Count;

        public TabSelectedEvent OnTabSelected;

        public void AddButton(TabBarButton button)
        {
            // Passing false keeps the button's local layout values rather than preserving its
            // world placement.
            button.transform.SetParent(transform, false);
            button.OnClicked.AddListener(OnButtonSelected);
            buttons.Add(button);
        }

        public void RemoveButton(int index)
        {
            if (index >= 0 && index < buttons.Count)
            {
                var button = buttons[index];
                button.OnClicked.RemoveListener(OnButtonSelected);
                Destroy(button.gameObject);
                // Destroy only takes effect at the end of the frame, so the entry is removed from
                // the list now to keep later indices right.
                buttons.RemoveAt(index);
            }
        }

        public void ClearButtons()
        {
            foreach (TabBarButton tabBarButton in buttons)
            {
                tabBarButton.OnClicked.RemoveListener(OnButtonSelected);
                Destroy(tabBarButton.gameObject);
            }
            buttons.Clear();
        }

        public void SetSelectedTab(TabPanel tab)
        {
            foreach (TabBarButton button in buttons)
            {
                // Matching is by the panel each button carries, so a panel that no button carries
                // leaves every button deselected.
                button.SetSelected(button.Tab == tab);
            }
        }

        private void OnButtonSelected(TabPanel tab)
        {
            // When interaction is off, neither the highlight nor OnTabSelected changes.
            if (isInteractable)
            {
                SetSelectedTab(tab);
                OnTabSelected.Invoke(tab);
            }
        }

        public void SetInteractible(bool isInteractible)
        {
            isInteractable = isInteractible;
        }

        [System.Serializable]
        public class TabSelectedEvent : UnityEvent<TabPanel> { }
    }
}
