/*
 * Keeps at most one of its registered radio buttons active. Each button is registered once, with
 * its list index captured in its click callback. A click or a SelectOption call deactivates the
 * previous button, activates the new one and raises OnOptionSelected with the index.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
  public class RadioButtonGroupController
  {
    public event Action<int> OnOptionSelected;
    public int OptionCount => buttons.Count;

    private readonly List<IRadioButton> buttons;
    private int selectedIndex;

    public RadioButtonGroupController()
    {
      buttons = new List<IRadioButton>();
      // -1 means nothing is selected.
      selectedIndex = -1;
    }

    public int AddButton(IRadioButton button)
    {
      // Adding a button that is already in the list returns its existing index without registering
      // a second callback.
      int index = buttons.IndexOf(button);
      if (index < 0)
      {
        index = buttons.Count;
        buttons.Add(button);
        button.SetActive(false);
        button.SetActivationCallback(() => OnButtonClicked(index));
      }

      return index;
    }

    public void SelectOption(int index)
    {
      // Reselecting the current index does nothing and raises no event.
      if (index == selectedIndex)
        return;
      
      if (IsValidIndex(selectedIndex))
        buttons[selectedIndex].SetActive(false);

      selectedIndex = index;
      
      if(IsValidIndex(index))
        buttons[selectedIndex].SetActive(true);

      // The event is raised even for an index with no button, such as -1 to clear the selection.
      OnOptionSelected.TryInvoke(selectedIndex);
    }

    private void OnButtonClicked(int index)
    {
      SelectOption(index);
    }

    private bool IsValidIndex(int index)
    {
      return selectedIndex >= 0 && selectedIndex < buttons.Count;
    }

    public int GetSelectedIndex()
    {
      return selectedIndex;
    }

    [CanBeNull]
    public IRadioButton GetSelectedButton()
    {
      // Returns null when nothing is selected.
      if (buttons == null || buttons.Count == 0 || !IsValidIndex(selectedIndex))
        return null;

      return buttons[selectedIndex];
    }
  }
}
