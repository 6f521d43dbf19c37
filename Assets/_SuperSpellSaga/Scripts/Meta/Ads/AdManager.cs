/*
 * Describes one ad offer as a record that cannot change after construction: a reward definition,
 * the time left and an offer index. Also declares two signals around collecting an offer. One
 * carries only the shop package. The other carries the package together with the Reward that was
 * granted.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards.Services;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using GameUtilities.Ads.Providers.api;
using GameUtilities.Ads.Providers.impl;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Localization;
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Meta.Ads
{
    public class AdOffer
    {
        public RewardDefinition Reward { get; }
        public Int32 TimeLeft { get; }
        public Int32 OfferIndex { get; }

        public AdOffer(RewardDefinition reward, Int32 timeLeft, Int32 offerIndex)
        {
            this.Reward = reward;
            this.TimeLeft = timeLeft;
            this.OfferIndex = offerIndex;
        }
    }

    public class AdOfferCollectedSignal : UnityUtilities.Communication.Signals.impl.Signal<IShopPackage, Rewards.Reward> { }
    public class CollectingAdOfferSignal : UnityUtilities.Communication.Signals.impl.Signal<IShopPackage> { }
}
