/*
 * A reward entry pointing at a map reward; Amount is fixed at 1, so summing counts entries.
 */
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class MapSlotReward : IReward
    {
        public int Amount => 1;
        public ERewardType RewardType { get; set; }
        public RewardDefinition RewardDefinition { get; set; }
        public MapReward MapReward { get; set; }
    }
}
