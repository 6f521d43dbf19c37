/*
 * Debug dialog for showing or hiding UI by tag: the dropdown is filled with every UITag name, the
 * chosen name is parsed back into selection, and the two buttons pass selection with true or false
 * to the shared UIToggler.
 */
using _SuperSpellSaga.Scripts.Features.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.Presentation
{
public class UIToggleDialog : Assets._SuperSpellSaga.Scripts.UISystem.View.impl.ADialog
    {
        /// <summary>
        /// Stays Everything until the user picks an entry, whatever the dropdown shows first.
        /// </summary>
        private UITag selection = UITag.Everything;

        private UIToggler Toggler => UIToggler.Instance;

        [SerializeField]
        private Dropdown uiTagDropdown;
        [SerializeField]
        private Button showButton;
        [SerializeField]
        private Button hideButton;

        protected override void InitializeView()
        {
            base.InitializeView();
            var options = new System.Collections.Generic.List<Dropdown.OptionData>();
            foreach (var name in System.Enum.GetNames(typeof(UITag)))
            {
                options.Add(new Dropdown.OptionData(name));
            }
            uiTagDropdown.AddOptions(options);
            // No listener is attached yet, so setting the index here does not change selection.
            uiTagDropdown.value = 0;
        }
        
        protected override void OnOpen()
        {
            base.OnOpen();
            // Listeners are added on open and removed on close so reopening the dialog does not
            // stack duplicate handlers.
            uiTagDropdown.onValueChanged.AddListener(DropdownChanged);
            showButton.onClick.AddListener(ShowUi);
            hideButton.onClick.AddListener(HideUi);
        }

        protected override void OnClose()
        {
            base.OnClose();
            uiTagDropdown.onValueChanged.RemoveListener(DropdownChanged);
            showButton.onClick.RemoveListener(ShowUi);
            hideButton.onClick.RemoveListener(HideUi);
        }

        private void ShowUi()
        {
            Toggler.ToggleUi(selection, true);
        }

        private void HideUi()
        {
            Toggler.ToggleUi(selection, false);
        }

        private void DropdownChanged(int index)
        {
            var text = uiTagDropdown.options[index].text;
            // Parsing the option text relies on each entry's text being an exact UITag name.
            selection = (UITag)System.Enum.Parse(typeof(UITag), text);
        }
    }
}
