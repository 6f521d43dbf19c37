/*
 * A reward entry holding a plain integer under a settable reward type; Amount returns that
 * integer.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class SimpleValueReward : IReward
    {
        public ERewardType RewardType { get;  set; }
        public int Value { get; set; }
        public bool WasExtendedMatchReward { get; set; }
        public int Amount => Value;
    }
}
