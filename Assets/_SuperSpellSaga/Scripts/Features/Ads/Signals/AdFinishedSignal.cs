/*
 * Typed signal that carries an AdPlacementId, an AdViewAction and the Reward; it is the only ad
 * signal here with a third, reward argument.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Signals
{
    public class AdFinishedSignal : Signal<AdPlacementId, AdViewAction, Reward>
    {
    }
}
