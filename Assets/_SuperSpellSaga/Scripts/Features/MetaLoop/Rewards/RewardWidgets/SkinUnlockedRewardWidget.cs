using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the skins a reward unlocked. A tap ends the screen.
    /// </summary>
    public class SkinUnlockedRewardWidget : ASkinRewardWidget
    {
        protected override ERewardPresentationStates PresentationState => ERewardPresentationStates.SkinUnlock;

        protected override bool Shows(SkinFragmentReward reward)
        {
            return reward.UnlockedSkin;
        }
    }
}
