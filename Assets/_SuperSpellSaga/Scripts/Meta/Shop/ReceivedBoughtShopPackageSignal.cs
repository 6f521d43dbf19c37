/*
 * Signal carrying a shop package with its Reward; AShopService listens to report, and possibly
 * end, matching special offers.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;
namespace Assets._SuperSpellSaga.Scripts.Meta.Shop
{
    public class ReceivedBoughtShopPackageSignal
        : Signal<IShopPackage, Reward>
    {
    }
}
