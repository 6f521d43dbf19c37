using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the skins a reward unlocked. A tap ends the screen.
    /// </summary>
    public class SkinUnlockedRewardWidget : RewardWidget<SkinFragmentReward>
    {
        [SerializeField]
        private RewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        private readonly List<SkinFragmentReward> shownRewards = new List<SkinFragmentReward>();

        public override void SetRewards(List<SkinFragmentReward> rewards)
        {
            shownRewards.Clear();
            shownRewards.AddRange(rewards.FindAll(reward => reward.UnlockedSkin));
        }

        protected override void ShowRewards()
        {
            SetPresentationState(ERewardPresentationStates.SkinUnlock);
            foreach (SkinFragmentReward reward in shownRewards)
            {
                RewardCell cell = Instantiate(cellPrefab, cellContainer, false);
                cell.ShowInstant(reward);
            }
        }

        public override void Step()
        {
            Finish();
        }
    }
}
