/*
 * Achievements tab of a profile view. SetData builds one list entry for each achievement stat in
 * the game database that the shown profile has with milestones, and shows the tab badge with the
 * number of collectable achievements only for the local player's profile. Collecting a reward is
 * applied optimistically: the stat, the user's hard currency and the UI change at once, currency
 * auto-update is paused, and the backend request follows. Auto-update resumes whether the request
 * succeeds or fails. On success, AchievementCollectedSignal reports the stat type and amount.
 */
using System.Collections.Generic;
using _SuperSpellSaga.Scripts.Meta.Definitions;
using _SuperSpellSaga.Scripts.Meta.Services;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Map.RewardAnimation;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Data;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Shop.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.Meta.ShopItem;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.Network.Requests;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Bestiary.Missions.DisplayObjects;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs.Bestiary.Missions.Wizard;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Signals.Wrappers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs.Missions;
using Assets._SuperSpellSaga.Scripts.UISystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using GameUtilities.Pool.Impl;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
    public class AchievementsTabPanel : ProfileTabPanel
    {
        [SerializeField]
        private AchievementsListWidget listWidget;

        /// <summary>
        /// Assigned only in SetData, and UpdateBadge reads it, so SetData must run before any badge
        /// update.
        /// </summary>
        private PublicProfile publicProfile;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            this.listWidget.SetCollectCallback(OnCollectReward);
        }

        public override void UpdateUI()
        {
            base.UpdateUI();

            this.listWidget.UpdateList();
        }

        public void UpdateBadge()
        {
            var badge = this.TabBarButton.GetComponentInChildren<NotificationBadge>();
            // The badge is shown only on the local player's own profile. For example, 3
            // collectable achievements show an animated "3"; 0, or another player's profile, hides
            // the badge.
            if (this.publicProfile.IsLocalPlayer)
            {
                int collectableAchievementCount = this.publicProfile.GetCollectableAchievementCount();
                if (collectableAchievementCount > 0)
                {
                    badge.SetText(new LocalizedNumber(collectableAchievementCount));
                    badge.SetVisible(true);
                    badge.SetAnimated(true);
                }
                else
                {
                    badge.SetVisible(false);
                }
            }
            else
            {
                badge.SetVisible(false);
            }
        }

        public override void SetData(Multiplayer.VOs.PublicPlayerProfile profile)
        {
            this.publicProfile = profile.PublicProfile;
            this.UpdateBadge();

            // Iterates the database definitions rather than the profile's stats, so entries follow
            // database order and a stat without a definition is never listed.
            var playerStats = GlobalContext.GetModel<GameDatabaseModel>().Database.AchievementDatabase.PlayerStats;
            var list = new List<AchievementCellData>();
            foreach (PlayerStatDefinition psd in playerStats)
            {
                PlayerStat ps = this.publicProfile.GetStat(psd.Type);
                // Skips stats the profile lacks and stats without milestones, since neither has
                // anything to display.
                if (ps == null || ! ps.HasMilestones)
                {
                    continue;
                }
                list.Add(new AchievementCellData
                         {
                             PlayerStat = ps,
                             IsLocalPlayer = this.publicProfile.IsLocalPlayer,
                         });
            }

            this.listWidget.SetEntries(list);
            // Jumps to Vector2.one without animation each time new data is set.
            this.listWidget.Scroller.ScrollToPosition(Vector2.one, ScrollParams.Instant());
        }

        private void OnCollectReward(PlayerStat playerStat, Vector2 position)
        {
            // With no connection the method returns before touching any state, so nothing is
            // collected locally.
            if (!GlobalContext.GetService<NetworkService>().InternetReachable(true))
            {
                return;
            }

            // Pauses currency auto-update while the local total is ahead of the backend. Both
            // request callbacks turn it back on.
            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, false);

            // The amount is read before CollectReward, so it comes from the reward as it stood
            // before collection. Only the hard-currency part is added to the user.
            int hardCurrency = RewardHelper.GetRewardAmount(ERewardType.HARD_CURRENCY, playerStat.Reward);
            playerStat.CollectReward();
            // Refreshes only the cell whose PlayerStat equals the collected one.
            this.listWidget.UpdateCell(cell => cell.PlayerStat == playerStat);

            User user = GlobalContext.GetModel<IGameState>().User;
            user.HardCurrency.Add(hardCurrency);
            GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);

            // The animation flow starts at the tapped cell's position and receives the new total
            // after the addition, cast to int.
            CurrencyAnimationData currencyData = CurrencyAnimationData.CreateFlow(position).Add(ERewardType.HARD_CURRENCY, (int) user.HardCurrency, true);
            GlobalContext.GetSignal<AnimateCurrencyCollectionSignal>().Dispatch(currencyData);

            // Update the notification badge on the tab (if there are any achievements to collect now
            this.UpdateBadge();

            CollectAchievementRewardBackendRequest.SendRequest(playerStat.Type, false)
                                                  .Done(delegate
                                                        {
                                                            GlobalContext.GetSignal<AchievementCollectedSignal>().Dispatch(playerStat.Type, hardCurrency);
                                                            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
                                                        },
                                                        delegate
                                                        {
                                                            GlobalContext.GetSignal<ToggleCurrencyAutoUpdateSignal>().Dispatch(this, true);
                                                        });
        }
    }
}
