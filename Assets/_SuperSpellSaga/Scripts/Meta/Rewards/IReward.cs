using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    /// <summary>
    /// Interface for a reward.
    /// </summary>
    public interface IReward
    {
        /// <summary>
        /// Gets the reward type.
        /// </summary>
        ERewardType RewardType { get; }

        /// <summary>
        /// Gets the amount.
        /// </summary>
        int Amount { get; }
    }
}
