/*
 * Places reward cells in a fixed set of containers, creating one cell per reward type on first
 * request. It switches an animator state named after how many cells are shown. Callers fetch cells
 * with GetCell and then call UpdateLayout so the layout matches the new count.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers
{
    public class RewardList : MonoBehaviour
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private Transform[] containers;

        [SerializeField]
        private RewardCellFactory cellFactory;

        private readonly Dictionary<ERewardType, RewardCell> rewardCells = new Dictionary<ERewardType, RewardCell>();

        /// <summary>
        /// Starts at 1, the layout used for zero or one cell, so no state is played until a second
        /// cell appears.
        /// </summary>
        private int currentAmount = 1;

        public RewardCell GetCell (ERewardType rewardType)
        {
            RewardCell cell;
            // A new cell goes into the next free container in creation order; once every container
            // is used, a type without a cell returns null.
            if (!this.rewardCells.TryGetValue(rewardType, out cell) && this.rewardCells.Count < this.containers.Length)
            {
                cell = this.cellFactory.CreateCell(rewardType);
                cell.transform.SetParent(this.containers[this.rewardCells.Count], false);
                this.rewardCells.Add(rewardType, cell);
            }

            return cell;
        }

        public bool SupportsReward(ERewardType rewardType)
        {
            return this.cellFactory.SupportsReward(rewardType);
        }

        public bool HasCell(ERewardType rewardType)
        {
            return this.rewardCells.ContainsKey(rewardType);
        }

        public void UpdateLayout(bool animate)
        {
            var targetAmount = Mathf.Clamp(this.rewardCells.Count, 1, this.containers.Length);

            if (this.currentAmount != targetAmount)
            {
                this.currentAmount = targetAmount;

                // Two cells play "RewardList_2"; with no cells the clamp still gives 1.
                var stateName = $"RewardList_{targetAmount}";

                if (animate)
                {
                    this.animator.Play(stateName, 0, 0);
                }
                else
                {
                    // Jumping to normalized time 1 and updating with zero delta applies the end
                    // pose at once, without waiting a frame.
                    this.animator.Play(stateName, 0, 1);
                    this.animator.Update(0);
                }
            }
        }
    }
}
