/*
 * Pairs a reward condition type with a custom RewardIntro.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros
{
    public interface IRewardIntroSetup
    {
        EConditionType RewardConditionType { get;  }

        RewardIntro CustomIntro { get; }
    }
}
