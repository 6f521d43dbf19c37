using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals
{
    /// <summary>
    /// Carries the reward the backend gave for the collected win count reward.
    /// </summary>
    public class WinCountRewardCollectedSignal : Signal<Reward> { }
}
