/*
 * A list of achievement cells that acts as the delegate for every cell it renders, turning cell
 * events into a tooltip display and into a collect callback. The owner supplies that callback
 * through SetCollectCallback.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Data;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using UnityUtilities.Extensions;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class AchievementsListWidget: DynamicListWidget<AchievementCellData, PlayerStatAchievementCell>, PlayerStatAchievementCell.IDelegate
    {
        [SerializeField]
        private TooltipWidget achievementTooltip;

        private Action<PlayerStat, Vector2> collectCallback;

        public void SetCollectCallback(Action<PlayerStat, Vector2> callback)
        {
            this.collectCallback = callback;
        }

        public override void SetEntries(System.Collections.Generic.IEnumerable<AchievementCellData> list)
        {
            base.SetEntries(list);
            // Hides the tooltip after the entries change, so it cannot stay up for a stat that is
            // no longer shown.
            this.achievementTooltip.Hide(true);
        }

        protected override void OnRendererCreated(PlayerStatAchievementCell renderer)
        {
            base.OnRendererCreated(renderer);
            // The delegate is set when a cell is created and cleared when it is released, so a
            // reused cell reports to this widget only while it is in use.
            renderer.Delegate = this;
        }

        protected override void OnRendererReleased(PlayerStatAchievementCell renderer)
        {
            base.OnRendererReleased(renderer);
            renderer.Delegate = null;
        }

        void PlayerStatAchievementCell.IDelegate.OnShowTooltip(PlayerStat stat, Vector2 position)
        {
            this.achievementTooltip.Show(position, stat.Name, stat.Description);
        }

        void PlayerStatAchievementCell.IDelegate.OnCollect(PlayerStat stat, Vector2 position)
        {
            this.achievementTooltip.Hide(true);
            this.collectCallback.TryInvoke(stat, position);
        }
    }
}
