/*
 * Wires clicks through ButtonSetup<LabelWithCurrencyButton>, then applies the configured currency
 * definition and a localized label to the instantiated button.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups
{
    public class LabelWithCurrencyButtonSetup : ButtonSetup<LabelWithCurrencyButton>
    {
        [SerializeField]
        private CurrencyDefinition currency;

        [SerializeField]
        private string locaKey;

        protected override void OnPrefabInstantiated(LabelWithCurrencyButton component)
        {
            base.OnPrefabInstantiated(component);
            
            // The currency is set before the label, and both come straight from Inspector fields,
            // so an unset currency or an empty key is passed on unchanged.
            component.SetCurrency(currency);
            component.SetLabel(new LocalizedText(locaKey));
        }
    }
}
