/*
 * Carries a CurrencyBarContext and an instant flag, which the currency bar controller passes
 * unchanged to its widget's UpdateVisuals.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class UpdateCurrencyBarSignal : Signal<CurrencyBarContext, bool>
    {
    }
}
