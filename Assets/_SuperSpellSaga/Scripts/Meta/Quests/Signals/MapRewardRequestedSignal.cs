/*
 * Declares a signal that carries a single MapReward to its listeners.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class MapRewardRequestedSignal : Signal<MapReward> { }
}
