/*
 * Describes how a reward intro should start. The base carries the reward's condition type and an
 * optional custom intro, and the quest variant adds the heroes and the ad-bonus flag that a quest
 * intro needs.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.Map;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers
{
    public class RewardIntroSetup : IRewardIntroSetup
    {
        public EConditionType RewardConditionType { get; private set; }

        public RewardIntro CustomIntro { get; set; }

        public RewardIntroSetup(EConditionType rewardConditionType)
        {
            this.RewardConditionType = rewardConditionType;
        }
    }

    public class QuestIntroSetup : RewardIntroSetup
    {
        public readonly Hero MainHero;
        public readonly bool HasAdBonus;
        public readonly List<Hero> SupportHeroes;

        /// <summary>
        /// Builds the setup from a map reward: the first assigned hero becomes the main hero, later
        /// non-null slots become support heroes, and a positive bonus counter sets the ad bonus.
        /// For [A, null, B], the main hero is A and the support list is [B].
        /// </summary>
        public QuestIntroSetup(MapReward reward)
            : base(EConditionType.QUEST)
        {
            this.MainHero = reward.AssignedHeroes[0];
            this.HasAdBonus = reward.BonusCounter > 0;
            this.SupportHeroes = new List<Hero>(reward.AssignedHeroes.Count - 1);
            for (var i = 1; i < reward.AssignedHeroes.Count; i++)
            {
                if (reward.AssignedHeroes[i] != null)
                {
                    this.SupportHeroes.Add(reward.AssignedHeroes[i]);
                }
            }
        }

        public QuestIntroSetup (Hero mainHero, bool hasAdBonus, List<Hero> supportHeroes) : base (EConditionType.QUEST)
        {
            this.MainHero = mainHero;
            this.HasAdBonus = hasAdBonus;
            this.SupportHeroes = supportHeroes;
        }
    }
}
