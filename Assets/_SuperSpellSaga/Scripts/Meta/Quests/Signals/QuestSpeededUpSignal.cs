/*
 * Declares a signal carrying a MapReward together with two integer values.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class QuestSpeededUpSignal : Signal<MapReward, int, int> { }
}
