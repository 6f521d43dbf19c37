/*
 * Typed signal that carries an AdPlacementId and an AdViewAction; as a distinct class it gets its
 * own listener set under GetSignal.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Signals
{
    public class AdRequestedSignal : Signal<AdPlacementId, AdViewAction>
    {
    }
}
