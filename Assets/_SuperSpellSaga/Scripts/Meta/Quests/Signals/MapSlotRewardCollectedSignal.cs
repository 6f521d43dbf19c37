/*
 * Declares a signal whose payload is the MapSlotCollectionResult of one collection.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Quests.VOs;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class MapSlotRewardCollectedSignal : Signal<MapSlotCollectionResult> { }
}
