/*
 * Signal carrying an IShopPackage, dispatched as a purchase starts, before the backend answers.
 */
using UnityUtilities.Communication.Signals.impl;
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class BoughtShopPackageSignal : Signal<IShopPackage>
    {
    }
}
