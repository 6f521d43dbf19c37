/*
 * Button with a localized label; SetLabel passes the ILocalizedText straight to the label
 * component.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class LabelButton : BaseButton
  {
    [SerializeField] private LocalizedTextComponent label;

    public void SetLabel(ILocalizedText text)
    {
      label.SetText(text);
    }
  }
}
