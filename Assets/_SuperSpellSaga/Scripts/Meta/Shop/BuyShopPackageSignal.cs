/*
 * Signal type whose dispatch carries a single IShopPackage argument.
 */
using UnityUtilities.Communication.Signals.impl;
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class BuyShopPackageSignal : Signal<IShopPackage>
    {
    }
}
