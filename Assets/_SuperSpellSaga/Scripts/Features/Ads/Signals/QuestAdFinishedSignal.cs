/*
 * Declares a signal carrying an ad placement, a view action and a map reward, with no behaviour of
 * its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.Ads.Helpers;
using Assets._SuperSpellSaga.Scripts.IronSourceSdk;
using UnityUtilities.Communication.Signals.impl;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Features.Ads.Signals
{
    public class QuestAdFinishedSignal : Signal<AdPlacementId, AdViewAction, MapReward>
    {
    }
}
