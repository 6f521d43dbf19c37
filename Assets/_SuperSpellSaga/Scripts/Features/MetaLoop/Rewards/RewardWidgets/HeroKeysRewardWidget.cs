/*
 * Widget for hero key rewards. It copies all given rewards, and on showing sets the HeroKeys
 * presentation state and creates one hero key cell per reward. One tap finishes it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.CellRenderers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the hero keys of a reward, one cell per hero. A tap ends the screen.
    /// </summary>
    public class HeroKeysRewardWidget : RewardWidget<HeroKeysReward>
    {
        [SerializeField]
        private HeroKeyRewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        /// <summary>
        /// Filled by SetRewards; ShowRewards creates cells from it.
        /// </summary>
        private readonly List<HeroKeysReward> shownRewards = new List<HeroKeysReward>();

        public override void SetRewards(List<HeroKeysReward> rewards)
        {
            shownRewards.Clear();
            // Every reward is copied with no filtering.
            shownRewards.AddRange(rewards);
        }

        protected override void ShowRewards()
        {
            SetPresentationState(ERewardPresentationStates.HeroKeys);
            foreach (HeroKeysReward reward in shownRewards)
            {
                HeroKeyRewardCell cell = Instantiate(cellPrefab, cellContainer, false);
                // The reward is set before ShowInstantly, so the cell has its data when it
                // appears.
                cell.SetReward(reward);
                cell.ShowInstantly();
            }
        }

        public override void Step()
        {
            // Finishes at the first step.
            Finish();
        }
    }
}
