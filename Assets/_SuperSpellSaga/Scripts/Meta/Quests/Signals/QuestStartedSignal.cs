/*
 * Declares a signal carrying the started quest and whether it runs in parallel.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class QuestStartedSignal : Signal<MapReward, bool> { }
}
