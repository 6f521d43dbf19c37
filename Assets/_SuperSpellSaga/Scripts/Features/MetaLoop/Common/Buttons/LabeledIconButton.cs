/*
 * Button with a localized label set by key and parameters, plus an optional icon.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class LabeledIconButton : BaseButton
  {
    [SerializeField] private LocalizedTextComponent label;
    [SerializeField] private Image iconContainer;

    public void SetIcon(Sprite icon)
    {
      // A null sprite hides the icon object rather than showing an empty image.
      iconContainer.gameObject.SetActive(icon != null);
      iconContainer.sprite = icon;
    }

    public void SetLabel(string locaKey, params object[] parameters)
    {
      label.SetKey(locaKey, parameters);
    }
  }
}
