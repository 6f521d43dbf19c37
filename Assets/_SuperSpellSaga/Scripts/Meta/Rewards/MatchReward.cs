/*
 * Groups what one match produced: the player's Reward, the opponent's reward and its definition
 * id, and several outcome values.
 */
namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class MatchReward
    {
        public Reward Reward { get; set; }
        public int OpponentRewardDefinitionId { get; set; }
        public Reward OpponentReward { get; set; }
        public float ConsumedTeamBonus { get; set; }
        public bool NewHighestRankReached { get; set; }
        public bool ConsumedKey { get; set; }
    }
}
