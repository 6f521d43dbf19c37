using UnityUtilities.Communication.Signals.impl;

namespace Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Signals
{
    /// <summary>
    /// Asks to collect the win count reward.
    /// </summary>
    public class CollectWinCountRewardSignal : Signal { }
}
