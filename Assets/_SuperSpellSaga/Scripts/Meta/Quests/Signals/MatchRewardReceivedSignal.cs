/*
 * Declares a signal whose payload is a MatchReward bundle.
 */
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.Quests.Signals
{
    public class MatchRewardReceivedSignal : Signal<Rewards.MatchReward> { }
}
