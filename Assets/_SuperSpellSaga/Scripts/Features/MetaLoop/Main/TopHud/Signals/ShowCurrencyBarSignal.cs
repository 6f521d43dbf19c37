/*
 * Gives its listeners a CurrencyBarContext that describes visibility, dimming and auto-hide,
 * together with one extra bool flag.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class ShowCurrencyBarSignal : Signal<CurrencyBarContext, bool>
    {
    }
}
