/*
 * Parameterless signal; its dispatch carries no data to listeners.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Shop.Signals
{
    public class UpdateShopPackagesSignal : Signal
    {
    }
}
