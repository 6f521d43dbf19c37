/*
 * Base widget for skin fragment rewards. Each subclass picks which rewards it shows through Shows,
 * and chooses the presentation state. SetRewards keeps only the picked rewards. ShowRewards then
 * sets the state and creates one cell per kept reward.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.RewardWidgets
{
    /// <summary>
    /// Shows one cell per skin fragment reward that the subclass picks, in its presentation state. A tap
    /// ends the screen.
    /// </summary>
    public abstract class ASkinRewardWidget : RewardWidget<SkinFragmentReward>
    {
        [SerializeField]
        private RewardCell cellPrefab;

        [SerializeField]
        private Transform cellContainer;

        /// <summary>
        /// Filled by SetRewards and read by ShowRewards, so SetRewards must run first.
        /// </summary>
        private readonly List<SkinFragmentReward> shownRewards = new List<SkinFragmentReward>();

        protected abstract ERewardPresentationStates PresentationState { get; }

        protected abstract bool Shows(SkinFragmentReward reward);

        public override void SetRewards(List<SkinFragmentReward> rewards)
        {
            shownRewards.Clear();
            // FindAll applies the subclass's Shows test and returns a new list, so a later change
            // to the caller's list leaves this one untouched.
            shownRewards.AddRange(rewards.FindAll(Shows));
        }

        protected override void ShowRewards()
        {
            SetPresentationState(PresentationState);
            foreach (SkinFragmentReward reward in shownRewards)
            {
                // With worldPositionStays false, each cell keeps the prefab's local layout under
                // the container.
                RewardCell cell = Instantiate(cellPrefab, cellContainer, false);
                cell.ShowInstant(reward);
            }
        }

        public override void Step()
        {
            // A single tap ends the widget; there is no intermediate step.
            Finish();
        }
    }
}
