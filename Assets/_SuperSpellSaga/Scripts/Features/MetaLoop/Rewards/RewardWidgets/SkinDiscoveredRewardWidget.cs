using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the skins a reward let the player discover. A tap ends the screen.
    /// </summary>
    public class SkinDiscoveredRewardWidget : ASkinRewardWidget
    {
        protected override ERewardPresentationStates PresentationState => ERewardPresentationStates.SkinDiscover;

        protected override bool Shows(SkinFragmentReward reward)
        {
            return reward.DiscoveredSkin;
        }
    }
}
