/*
 * Carries an anchor and a state. The currency bar controller uses them to enable or disable its
 * profile notifier's automatic updates for that anchor.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class ToggleCurrencyAutoUpdateSignal : Signal<object, bool>
    {
    }
}
