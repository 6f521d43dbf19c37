/*
 * Widget for currency rewards. It copies all given rewards, and on showing sets the Currency
 * presentation state and creates one currency cell per reward. One tap finishes it.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows the currencies of a reward, one cell each. A tap ends the screen.
    /// </summary>
    public class CurrenciesRewardWidget : RewardWidget<SimpleValueReward>
    {
        [SerializeField]
        private CurrencyRewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        /// <summary>
        /// Filled by SetRewards and read by ShowRewards.
        /// </summary>
        private readonly List<SimpleValueReward> shownRewards = new List<SimpleValueReward>();

        public override void SetRewards(List<SimpleValueReward> rewards)
        {
            shownRewards.Clear();
            // Every reward is kept, with no filtering; the caller's list is copied.
            shownRewards.AddRange(rewards);
        }

        protected override void ShowRewards()
        {
            SetPresentationState(ERewardPresentationStates.Currency);
            foreach (SimpleValueReward reward in shownRewards)
            {
                // With worldPositionStays false, each cell keeps its prefab layout inside the
                // container.
                CurrencyRewardCell cell = Instantiate(cellPrefab, cellContainer, false);
                cell.ShowInstant(reward);
            }
        }

        public override void Step()
        {
            // Finishes at the first step.
            Finish();
        }
    }
}
