/*
 * Radio button that shows one of two visual objects for its state and forwards its Button clicks
 * to the group's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets.RadioButtons
{
  public class SimpleRadioButton : RadioButton
  {
    [SerializeField] private Button  button;
    [SerializeField] private GameObject activeVisuals;
    [SerializeField] private GameObject inactiveVisuals;

    public override void SetActive(bool isActive)
    {
      // Either visual may be left unassigned, in which case it is skipped.
      if (activeVisuals)
        activeVisuals.SetActive(isActive);
      
      if (inactiveVisuals)
        inactiveVisuals.SetActive(!isActive);
    }

    public override void SetActivationCallback(Action callback)
    {
      // Each call adds another listener without removing earlier ones.
      button.onClick.AddListener(callback.Invoke);
    }
  }

}
