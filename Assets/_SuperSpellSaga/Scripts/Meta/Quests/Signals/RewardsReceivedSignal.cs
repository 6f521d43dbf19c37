/*
 * Declares a signal carrying one Reward with its individual entries.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class RewardsReceivedSignal : Signal<Rewards.Reward> { }
}
