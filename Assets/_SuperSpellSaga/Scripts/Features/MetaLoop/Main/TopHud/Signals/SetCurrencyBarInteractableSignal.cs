/*
 * Carries an anchor object and a flag. The currency bar controller stores them in its anchored
 * value, which gates currency clicks.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Currencies.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Dialogs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals
{
    public class SetCurrencyBarInteractableSignal : Signal<object, bool>
    {
    }
}
