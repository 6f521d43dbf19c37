/*
 * A reward entry that grants a number of keys to one hero, reported as HERO_KEYS.
 */
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class HeroKeysReward : IReward
    {
        public ERewardType RewardType => ERewardType.HERO_KEYS;
        public Hero Hero { get; set; }
        public int Amount { get; set; }
    }
}
