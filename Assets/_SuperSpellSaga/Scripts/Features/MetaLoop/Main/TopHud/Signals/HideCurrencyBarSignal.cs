/*
 * Carries a single bool argument to its listeners when dispatched. The class declares no members
 * of its own and only fixes the payload type.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class HideCurrencyBarSignal : Signal<bool>
    {
    }
}
