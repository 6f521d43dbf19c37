/*
 * Runs the hero selection tab of the main dialog: a team bonus display, a hero list and two badges
 * on the tab button. While the widget is initialized, it listens for notification updates and
 * spell upgrades. Those signals and tab button setup all recompute the badges through UpdateBadge,
 * which also refreshes the hero list. The exclamation badge shows when any unlocked hero's spell
 * tree reports an upgrade cost above zero, and it animates while hero notifications exist. The
 * star badge counts booster and ability upgrade notifications, and focusing the tab clears
 * added-hero notifications.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Features.FeatureUnlock.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Ftue.Services;
using Assets._SuperSpellSaga.Scripts.Features.InfoDisplay.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Buttons;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.DevTools;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.DevTools.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.HeroSelection;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Cursors;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Dialogs;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.SavePlayback;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.TopHud.Context;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Transitions;
using Assets._SuperSpellSaga.Scripts.Features.Notifications;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Const;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Enums;
using Assets._SuperSpellSaga.Scripts.Features.Notifications.Signals;
using Assets._SuperSpellSaga.Scripts.Features.RequirementSystem;
using Assets._SuperSpellSaga.Scripts.Features.RequirementSystem.Context;
using Assets._SuperSpellSaga.Scripts.Features.RuntimeStateSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.UISystem.Animations;
using Assets._SuperSpellSaga.Scripts.UISystem.TabViews;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using Facebook.MiniJSON;
using GameUtilities.Communication.Registries.impl;
using UnityEngine;
using UnityUtilities.Communication.Signals.impl;
using UnityUtilities.UI.impl;
using EventType = Assets._SuperSpellSaga.Scripts.Features.Notifications.Enums.EventType;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs
{
    public class HeroSelectionTabPanel : MainDialogTabPanel
    {
        [SerializeField]
        private LocalizedTextComponent teamBonusTxt;

        [SerializeField]
        private ProgressBar teamBonusChargeBar;

        [SerializeField]
        private BaseButton teamBonusInfoButton;

        /// <summary>
        /// Popup toggled by the team bonus info button, with this panel passed to Toggle.
        /// </summary>
        [SerializeField]
        private PopupWidgetVisualizer tooltip;

        [SerializeField]
        private HeroListWidget heroList;

        public HeroListWidget HeroList => heroList;

        public override EMainDialogTabs TabType
            => EMainDialogTabs.HeroSelection;

        /// <summary>
        /// Built on first read and cached in the inherited banderole field, so every later read
        /// returns the same instance with the hero selection title key.
        /// </summary>
        public override BanderoleContext Banderole
            => banderole ?? (banderole
                = new BanderoleContext("label_banderole_heroSelection"));

        /// <summary>
        /// Adds the signal listeners that DestroyWidget removes. Both methods must use the same
        /// method references, or the removal will not match and stale listeners stay subscribed.
        /// </summary>
        protected override void InitializeWidget()
        {
            base.InitializeWidget();
            GlobalContext
                .GetSignal<NotificationsUpdatedSignal>()
                .AddListener(UpdateBadge);
            GlobalContext.GetSignal<SpellUpgradedSignal>()
                .AddListener(OnSpellUpgraded);

            // The button handler only toggles the tooltip; it carries no team bonus data of its
            // own.
            teamBonusInfoButton.AddListener(OnShowTeamBonusInfo);
        }

        private void OnShowTeamBonusInfo()
        {
            tooltip.Toggle(this);
        }

        /// <summary>
        /// Removes the listeners added in InitializeWidget, so a destroyed panel no longer reacts
        /// to global notification or spell upgrade signals.
        /// </summary>
        protected override void DestroyWidget()
        {
            base.DestroyWidget();
            GlobalContext.GetSignal<SpellUpgradedSignal>()
                .RemoveListener(OnSpellUpgraded);
            GlobalContext
                .GetSignal<NotificationsUpdatedSignal>()
                .RemoveListener(UpdateBadge);
        }

        /// <summary>
        /// Recomputes both tab badges from the current hero and notification state, then refreshes
        /// the hero list. It runs on tab button setup, on every notification update and after every
        /// spell upgrade.
        /// </summary>
        public void UpdateBadge()
        {
            NotificationService service =
                GlobalContext.GetService<NotificationService>();

            bool isHeroUpgradeAffordable = false;

            List<Hero> heroes
                = GlobalContext
                    .GetModel<IGameState>()
                    .User
                    .HeroStorage
                    .GetHeroes();

            // Stops at the first unlocked hero whose probe reports a cost above zero and skips
            // locked heroes. With no heroes, or with every hero locked, the flag stays false and
            // the exclamation badge is hidden.
            foreach (var hero in heroes)
            {
                if (!hero.IsLocked())
                {
                    int cost = 0;
                    int currency = 0;
                    // Called with zero, and both outputs start at zero. Only the resulting cost is
                    // examined; the currency output is ignored.
                    hero.SpellTree.AddUpgradeCount(0, ref cost, ref currency);
                    if (cost > 0)
                    {
                        isHeroUpgradeAffordable = true;
                        break;
                    }
                }
            }

            // The explicit cast requires the tab button to be a BadgeTabBarButton; any other type
            // throws InvalidCastException here.
            BadgeTabBarButton badgedButton
                = (BadgeTabBarButton)TabBarButton;
            NotificationBadge exclamationBadge
                = badgedButton.BadgeController.ExlamationBadge;
            if (isHeroUpgradeAffordable)
            {
                // The unique count across the three hero events only decides the animation. For
                // example, a count of 0 still shows the badge, but still and without text.
                int notificationCount
                    = service.GetUniqueNotificationCountOfEvents(new EventType[3]
                    {
                        EventType.GAME_ADD_HEROES,
                        EventType.GAME_SET_PROPERTY_HEROES_LOCKED,
                        EventType.GAME_SET_PROPERTY_HEROES,
                    });
                exclamationBadge.SetAnimated(notificationCount > 0);
                exclamationBadge.SetNoText();
                exclamationBadge.SetVisible(true);
            }
            else
            {
                exclamationBadge.SetVisible(false);
            }

            // The star badge does not depend on the exclamation badge. For example, 3 unique
            // booster or ability notifications show the badge with 3 as its text, and 0 hides it.
            int starNotificationCount = service.GetUniqueNotificationCountOfEvents(
                    new EventType[2]
                    {
                        EventType.BOOSTER_UPGRADE_NOTIFICATION,
                        EventType.ABILITY_UPGRADE_NOTIFICATION,
                    });
            NotificationBadge starBadge
                = badgedButton.BadgeController.StarBadge;
            if (starNotificationCount > 0)
            {
                starBadge.SetText(
                    new LocalizedNumber(starNotificationCount, false));
                starBadge.SetVisible(true);
            }
            else
            {
                starBadge.SetVisible(false);
            }

            heroList.UpdateList();
        }

        /// <summary>
        /// Splits the bonus into a whole part for the multiplier label and a fractional part for
        /// the charge bar. For example, 2.75 shows multiplier 2 with the bar at 0.75. The int cast
        /// truncates toward zero, so -1.5 gives -1 and a fraction of -0.5.
        /// </summary>
        public void SetTeamBonus(float teamBonus)
        {
            int teamBonusWhole = (int)teamBonus;
            float teamBonusFractial = teamBonus - teamBonusWhole;
            teamBonusChargeBar.SetProgress(teamBonusFractial, true);
            teamBonusTxt.SetText(
                new LocalizedText(
                    "label_teamBonusMultiplier",
                    teamBonusWhole));
        }

        /// <summary>
        /// Clears GAME_ADD_HEROES notifications, which is one of the three events that make the
        /// exclamation badge animate.
        /// </summary>
        protected override void OnBecomeFocused()
        {
            base.OnBecomeFocused();
            GlobalContext
                .GetService<NotificationService>()
                .RemoveNotificationsOfEvent(EventType.GAME_ADD_HEROES);
        }

        /// <summary>
        /// Calls the base first and then UpdateBadge, which casts TabBarButton and writes to its
        /// badges.
        /// </summary>
        protected override void SetupTabBarButton(TabBarButton button)
        {
            base.SetupTabBarButton(button);
            UpdateBadge();
        }

        /// <summary>
        /// Refreshes the hero list each time the tab becomes visible, without recomputing badges.
        /// </summary>
        protected override void OnBecomeVisible()
        {
            base.OnBecomeVisible();
            heroList.UpdateList();
        }

        /// <summary>
        /// The upgrade result is not used; any upgrade triggers a full badge recompute.
        /// </summary>
        private void OnSpellUpgraded(SpellUpgradeResult upgrade)
        {
            UpdateBadge();
        }

        public void SetScrollable(bool isScrollable)
        {
            heroList.SetScrollable(isScrollable);
        }
    }
}
