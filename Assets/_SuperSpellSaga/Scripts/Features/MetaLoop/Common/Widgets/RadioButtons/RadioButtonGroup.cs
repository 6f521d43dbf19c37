/*
 * Widget that parents radio buttons under itself and delegates selection to a
 * RadioButtonGroupController, re-raising its selection changes as OnOptionSelected.
 */
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
  public class RadioButtonGroup : AWidget
  {
    public event Action<int> OnOptionSelected;

    private RadioButtonGroupController controller;

    protected override void InitializeWidget()
    {
      base.InitializeWidget();
      // The controller exists only after InitializeWidget, so AddButton and SelectOption depend on
      // the widget having been initialized.
      controller = new RadioButtonGroupController();
      controller.OnOptionSelected += OnOptionChanged;
    }

    public int AddButton(RadioButton button)
    {
      button.transform.SetParent(transform);
      return controller.AddButton(button);
    }

    public void SelectOption(int index)
    {
      controller.SelectOption(index);
    }

    private void OnOptionChanged(int index)
    {
      OnOptionSelected.TryInvoke(index);
    }
  }
}
