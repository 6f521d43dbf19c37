/*
 * Draws one achievement row in a dynamic list from an AchievementCellData: the stat's name, its
 * current task, the gem reward, the filled level shards, the progress text and bar, and two
 * animator flags. The collect and tooltip buttons take no action of their own. Each one hands the
 * stat and a world position to Delegate, which the owner has to set. The progress text object is
 * created in InitializeWidget and only gets new parameters in OnDataUpdated, so initialisation has
 * to come before the first data update.
 */
using _SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Data;
using Assets.GameToolBox.UnityUtilities.UI.Layout.Renderers;
using Assets.Source.Prefabed;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityUtilities.UI.impl;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class PlayerStatAchievementCell : DynamicCellRenderer<AchievementCellData>
    {
        /// <summary>
        /// The positions are the world positions of the reward-drop anchor and of the tooltip
        /// button.
        /// </summary>
        public interface IDelegate
        {
            void OnShowTooltip(PlayerStat stat, Vector2 position);
            void OnCollect(PlayerStat stat, Vector2 position);
        }
        
        public IDelegate Delegate { get; set; }
        
        [SerializeField] private LocalizedTextComponent nameTxt;
        [SerializeField] private LocalizedTextComponent descriptionTxt;
        [SerializeField] private LocalizedTextComponent progressTxt;
        [SerializeField] private ProgressBar progressBar;
        [SerializeField] private List<GameObject> levelShards;
        [SerializeField] private LocalizedTextComponent rewardAmount;
        [SerializeField, PrefabLink] private BaseButton collectButton;
        [SerializeField] private Animator animator;

        /// <summary>
        /// One text instance reused for the whole life of the cell. Its parameters are changed in
        /// place on each data update.
        /// </summary>
        private LocalizedText progressText;

        [SerializeField, PrefabLink] private BaseButton tooltipInfoButton;
        [SerializeField] private Transform rewardDropAnchor;

        /// <summary>
        /// The parameter names are hashed once and shared by every cell.
        /// </summary>
        private static class AnimatorParameters
        {
            public static readonly int IsCollectable =   Animator.StringToHash("IsCollectable");
            public static readonly int IsCompleted =   Animator.StringToHash("IsCompleted");
        }

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            progressText = new LocalizedText("label_progress_playerStatMilestone", 0, 0);
            progressTxt.SetText(progressText);
            collectButton.AddListener(OnCollectClicked);
            tooltipInfoButton.AddListener(ShowToolTip);
        }

        protected override void OnDataUpdated()
        {
            base.OnDataUpdated();
            nameTxt.SetText(data.PlayerStat.Name);
            descriptionTxt.SetText(data.PlayerStat.Task);
            rewardAmount.SetText(new LocalizedNumber(data.PlayerStat.GemReward));

            for (int i = 0; i < levelShards.Count; i++)
            {
                var shard = levelShards[i];
                // A shard stays unlit for the current level unless the stat is completed and has
                // no reward waiting. For example, at Level 2 and not completed only shard 0 is on;
                // once completed at Level 3, shards 0 to 2 are on.
                int offset = (data.PlayerStat.IsRewardCollectable || !data.PlayerStat.Completed) ? -1 : 0;
                shard.SetActive(i < data.PlayerStat.Level + offset);
            }

            // The collectable state is only shown on the local player's own profile.
            animator.SetBool(AnimatorParameters.IsCollectable, data.PlayerStat.IsRewardCollectable && data.IsLocalPlayer);
            animator.SetBool(AnimatorParameters.IsCompleted, data.PlayerStat.Completed);

            progressText.SetParameters(
                data.PlayerStat.Score,
                data.PlayerStat.RequiredScore
            );
            // The text is rendered again because its parameters were changed on the same object.
            progressTxt.UpdateText();

            progressBar.SetProgress(data.PlayerStat.LevelProgress, data.PlayerStat.Completed);
        }

        /// <summary>
        /// Does nothing when no delegate is set.
        /// </summary>
        private void OnCollectClicked()
        {
            if (Delegate != null)
            {
                Delegate.OnCollect(data.PlayerStat, rewardDropAnchor.position);
            }
        }

        private void ShowToolTip()
        {
            if (Delegate != null)
            {
                Delegate.OnShowTooltip(data.PlayerStat, tooltipInfoButton.transform.position);
            }
        }
    }
}
