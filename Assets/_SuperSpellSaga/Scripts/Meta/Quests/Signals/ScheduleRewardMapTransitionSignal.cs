/*
 * Declares a signal carrying the Reward that a map transition is built from.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class ScheduleRewardMapTransitionSignal : Signal<Meta.Rewards.Reward> { }
}
