/*
 * A button bound to one tab panel. Clicking it raises OnClicked with that panel. SetSelected
 * recolours the optional tab text and notifies OnSelected listeners. Setup fills in the localized
 * label and icon, but only when both the target and the value are present, and then resets the
 * button to unselected. Subclasses override SetSelected and call the base so this colouring still
 * runs.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.UISystem.TabViews
{
    public class TabBarButton : BaseButton
    {
        [SerializeField]
        private LocalizedTextComponent labelTxt;
        [SerializeField]
        private TextMeshProUGUI tabTxt;
        [SerializeField]
        private Image icon;

        public Color UnSelectedLabelColor = Color.cyan;
        public Color SelectedLabelColor = Color.white;

        public ClickEvent OnClicked;
        public Action<bool> OnSelected;

        public TabPanel Tab { get; set; }

        public void Setup(ILocalizedText label, Sprite tabIcon)
        {
            if (labelTxt != null && label != null)
            {
                labelTxt.SetText(label);
            }

            if (icon != null && tabIcon != null)
            {
                icon.sprite = tabIcon;
            }

            // A freshly set-up button therefore starts unselected, and OnSelected fires with
            // false.
            SetSelected(false);
        }

        public virtual void SetSelected(bool isSelected)
        {
            if (tabTxt != null)
            {
                if (isSelected)
                {
                    tabTxt.color = SelectedLabelColor;
                }
                else
                {
                    tabTxt.color = UnSelectedLabelColor;
                }
            }
            OnSelected?.Invoke(isSelected);
        }
        
        protected override void OnClick()
        {
            base.OnClick();
            // Tab is bound by the owning panel when it creates this button, and the tab bar
            // matches buttons by that panel.
            OnClicked.Invoke(Tab);
        }

        [System.Serializable]
        public class ClickEvent : UnityEvent<TabPanel> { }
    }
}
