using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.HeroKeys
{
    /// <summary>
    /// The idle reward was collected from its shop package.
    /// </summary>
    public class IdleRewardCollectedSignal : Signal<IShopPackage, Reward> { }
}
