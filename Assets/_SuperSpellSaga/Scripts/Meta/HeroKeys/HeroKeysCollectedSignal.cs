using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.HeroKeys
{
    /// <summary>
    /// Free hero keys were collected: where they were collected (e.g. "shop_free_items") and the
    /// reward.
    /// </summary>
    public class HeroKeysCollectedSignal : Signal<string, Reward> { }
}
