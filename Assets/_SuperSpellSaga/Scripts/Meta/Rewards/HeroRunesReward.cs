/*
 * A reward entry that grants runes to one hero; Amount mirrors Runes.
 */
#region

using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

#endregion

namespace Assets._SuperSpellSaga.Scripts.Meta.Rewards
{
    public class HeroRunesReward : IReward
    {
        public ERewardType RewardType => ERewardType.HERO_RUNES;
        public Hero Hero { get; set; }
        public int Runes { get; set; }
        public int Amount => Runes;

        /// <summary>
        /// When RunesToUnlock is 0, progress is 1. Otherwise 30 of 60 runes gives 0.5, and a
        /// surplus gives more than 1.
        /// </summary>
        public float UnlockProgress => Hero.Definition.RunesToUnlock == 0 ? 1f : (float) Runes / Hero.Definition.RunesToUnlock;
        public bool UnlockedHero => !Hero.IsLocked() && Hero.Definition.RunesToUnlock > 0 && Hero.Runes.Value < Runes;
    }
}
