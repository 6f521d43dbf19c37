/*
 * When its currency bar prefab is instantiated, assigns the configured currencies to the bar's
 * widgets in order. It then shows or hides the bar according to the visible flag, which defaults
 * to shown.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.PrefabLinkSetups;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Helpers
{
    public class CurrencyBarSetup : APrefabInstanceSetup<CurrencyBarWidget>
    {
        [SerializeField] private CurrencyDefinition[] currencies;
        [SerializeField] private bool visible = true;
        
        protected override void OnPrefabInstantiated(CurrencyBarWidget component)
        {
            component.SetCurrencies(currencies);

            // Both branches pass instant, so the bar starts in its final state with no transition
            // animation.
            if (visible)
            {
                component.Show(true);
            }
            else
            {
                component.Hide(true);
            }
        }
    }
}
