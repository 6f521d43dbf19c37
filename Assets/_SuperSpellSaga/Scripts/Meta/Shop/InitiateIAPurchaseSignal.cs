/*
 * Signal type whose dispatch carries a single IIAPPackage argument.
 */
using UnityUtilities.Communication.Signals.impl;
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class InitiateIAPurchaseSignal : Signal<IIAPPackage>
    {
    }
}
