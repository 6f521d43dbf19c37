/*
 * Labeled button that also shows a currency icon and an amount. It re-runs the UI layouter after
 * each content change so the pieces are rearranged to fit. Clicks fire an animator trigger, and
 * the purchaseable flag drives an animator bool.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons
{
  public class LabelWithCurrencyButton : LabelButton
  {
    [SerializeField] private TextMeshProUGUI currencyLabel;
    [SerializeField] private Image currencyIcon;
    [SerializeField] private AdvancedAnimator animator;
    [SerializeField] private UILayouter layouter;

    private void OnEnable()
    {
      layouter.EnableAutoLayouting();
    }

    public void SetCurrency(CurrencyDefinition currency)
    {
      // A null currency only hides the icon and returns without a layout rebuild.
      if (currency == null)
      {
        currencyIcon.gameObject.SetActive(false);
        return;
      }

      if (!currencyIcon.gameObject.activeSelf)
        currencyIcon.gameObject.SetActive(true);

      currencyIcon.sprite = currency.SmallIcon;
      layouter.RebuildLayout();
    }

    public void SetAmount(int amount)
    {
      // Integer amounts are wrapped as a LocalizedNumber before being shown.
      currencyLabel.SetLocalizedText(new LocalizedNumber(amount));
      layouter.RebuildLayout();
    }

    public void SetAmount(ILocalizedText amount)
    {
      currencyLabel.SetLocalizedText(amount);
      layouter.RebuildLayout();
    }

    public void SetCurrencyAndAmount(CurrencyDefinition currency, int amount)
    {
      // Sets the icon first and then the amount, so the call ends in a layout rebuild even when
      // the currency is null.
      SetCurrency(currency);
      SetAmount(amount);
    }

    protected override void OnClick()
    {
      base.OnClick();
      animator.SetTrigger("OnClick");
    }

    public void SetPurchaseable(bool isPurchaseable)
    {
      animator.SetBool("IsPurchaseable", isPurchaseable);
    }
  }
}
