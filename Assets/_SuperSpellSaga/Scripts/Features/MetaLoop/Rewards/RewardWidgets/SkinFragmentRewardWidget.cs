using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the skin fragments of a reward that neither discovered nor unlocked a skin. A tap ends the screen.
    /// </summary>
    public class SkinFragmentRewardWidget : ASkinRewardWidget
    {
        protected override ERewardPresentationStates PresentationState => ERewardPresentationStates.SkinProgress;

        protected override bool Shows(SkinFragmentReward reward)
        {
            return !reward.UnlockedSkin && !reward.DiscoveredSkin;
        }
    }
}
