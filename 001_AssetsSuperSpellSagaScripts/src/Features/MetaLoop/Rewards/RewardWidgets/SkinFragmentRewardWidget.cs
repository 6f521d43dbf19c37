using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the skin fragments of a reward that neither discovered nor unlocked a skin. A tap ends the screen.
    /// </summary>
    public class SkinFragmentRewardWidget : RewardWidget<SkinFragmentReward>
    {
        [SerializeField]
        private RewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        private readonly List<SkinFragmentReward> shownRewards = new List<SkinFragmentReward>();

        public override void SetRewards(List<SkinFragmentReward> rewards)
        {
            shownRewards.Clear();
            shownRewards.AddRange(rewards.FindAll(reward => !reward.UnlockedSkin && !reward.DiscoveredSkin));
        }

        protected override void ShowRewards()
        {
            SetPresentationState(ERewardPresentationStates.SkinProgress);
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
