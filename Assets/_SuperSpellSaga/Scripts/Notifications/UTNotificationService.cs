/*
 * Schedules local notifications through the UTNotifications Manager and clears them again. Init
 * clears the notification shade, which also starts Manager initialization. Init then waits for
 * UserLoadedSignal before subscribing to the background signals. When the game goes to the
 * background, the AddPushNotification commands run against the loaded profile, and they feed
 * SchedulePushNotification. When it returns, ClearNotificationShade hides and cancels everything.
 * `scheduledNotifications` counts notifications since the last background transition and drives
 * the single group-summary notification.
 */
using System;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Commands;
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Core.Signals;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Services;
using Assets._SuperSpellSaga.Scripts.Features.Social.Commands;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.WinCountReward.Command;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Meta.HeroKeys;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.Meta.Shop;
using Assets._SuperSpellSaga.Scripts.Meta.WinCountReward.Commands;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Persistence.api;
using RSG.Promises;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UTNotifications;
using Assets._SuperSpellSaga.Scripts.Features.Characters.Models;
using Assets._SuperSpellSaga.Scripts.Meta.Map;
using Assets._SuperSpellSaga.Scripts.Meta.Quests.Command;

namespace Assets._SuperSpellSaga.Scripts.Notifications
{
    public class UTNotificationService : INotificationService
    {
        /// <summary>
        /// PlayerPrefs key of the flag that RegisterForPushNotifications sets and
        /// ArePushNotificationsRequested reads.
        /// </summary>
        public const string NOTIFICATION_REQUESTED_KEY = "requested_notifications";
        /// <summary>
        /// Minimum delay accepted by SchedulePushNotification unless ignoreMinDelay is set.
        /// </summary>
        public const int MIN_NOTIFICATION_DELAY = 300;

        static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(UTNotificationService));

        private UTNotificationConfig notificationConfig;
        /// <summary>
        /// Reset in ScheduleActiveEvents and incremented per scheduled notification. The summary is
        /// scheduled when it reaches 2.
        /// </summary>
        private int scheduledNotifications;

        public void Init()
        {
            LOGGER.LogInfo("Initializing UTNotification Service!");
            notificationConfig = new UTNotificationConfig();
            ClearNotificationShade();
            // The listener is added once. The background listeners are attached only after a user
            // profile has loaded.
            GlobalContext.GetSignal<UserLoadedSignal>().AddListenerOnce(OnPlayerLoaded);
        }

        private void OnPlayerLoaded(User profile)
        {
            GlobalContext.GetSignal<GameToBackgroundSignal>().AddListener(OnGameToBackground);
            GlobalContext.GetSignal<GameFromBackgroundSignal>().AddListener(OnGameFromBackground);
        }

        /// <summary>
        /// Starts Manager initialization only if it has not happened yet. Initialization can
        /// complete later, so callers check `Initialized` again before using the Manager.
        /// </summary>
        private void InitUTNotification()
        {
            if (!Manager.Instance.Initialized) {
                LOGGER.LogInfo("Initializing UTNotification!");
                Manager.Instance.OnInitialized += OnInitialized;
                Manager.Instance.Initialize(false);
            }
        }

        /// <summary>
        /// Runs the shade clear that ClearNotificationShade skipped while the Manager was still
        /// uninitialized.
        /// </summary>
        private void OnInitialized()
        {
            LOGGER.LogInfo("UTNotification initialized!");
            ClearNotificationShade();
        }

        public bool ArePushNotificationsRequested()
        {
            return PlayerPrefs.GetInt(NOTIFICATION_REQUESTED_KEY, 0) != 0;
        }

        public void RegisterForPushNotifications()
        {
            PlayerPrefs.SetInt(NOTIFICATION_REQUESTED_KEY, 1);
        }

        /// <summary>
        /// Runs each AddPushNotification command directly with empty or null arguments. Nothing is
        /// scheduled unless the game state reports a loaded profile.
        /// </summary>
        private void ScheduleActiveEvents()
        {
            scheduledNotifications = 0;

            if (GlobalContext.GetModel<IGameState>().IsProfileLoaded) {
                ((ICommand<string, Reward>)new AddPushNotification_HeroKeysReadyToCollect()).Execute("", null);
                ((ICommand<Reward>)new AddPushNotification_CollectedFriendBonusCommand()).Execute(null);
                ((ICommand)new AddPushNotification_DWCRReadyToCollect()).Execute();
                ((ICommand<Reward>)new AddPushNotification_WinCountRewardCommand()).Execute(null);
                ((ICommand<IShopPackage, Reward>)new AddPushNotification_IdleRewardCollectedCommand()).Execute(null, null);
                ((ICommand<Clan, Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs.SpellVO>)new AddPushNotification_SpellRequestAvailable()).Execute(null, null);
                ScheduleQuestNotification();
            }
        }

        /// <summary>
        /// The quest-not-started command always runs. Only the running quest that finishes soonest
        /// gets a quest-started notification.
        /// </summary>
        private void ScheduleQuestNotification()
        {
            ((ICommand)new AddPushNotification_QuestNotStarted()).Execute();

            var playerProfile = GlobalContext.GetModel<IGameState>().User;
            // With no user or no running quest, only the not-started command above has run.
            if ((playerProfile == null) || (!playerProfile.HasRunningQuest())) {
                return;
            }

            MapReward nextReward = null;
            playerProfile.HeroStorage.GetHeroes().Each((hero) => {
                MapReward questReward = playerProfile.GetRunningQuest(hero);
                if (questReward != null) {
                    // Keeps the smallest TimeLeft, and the strict comparison keeps the first hero
                    // on ties. For example, quests with 600 and 200 left select the 200 one.
                    if (nextReward == null || questReward.TimeLeft < nextReward.TimeLeft) {
                        nextReward = questReward;
                    }
                }
            });

            if (nextReward != null) {
                ((ICommand<MapReward, bool>)new AddPushNotification_QuestStartedCommand()).Execute(nextReward, false);
            }
        }

        /// <summary>
        /// Drops the request on a non-positive delay, or on a delay under 300 without
        /// ignoreMinDelay. For example, 120 is dropped unless ignoreMinDelay is true, while 30 with
        /// ignoreMinDelay passes.
        /// </summary>
        public void SchedulePushNotification(string type, int delay, bool ignoreMinDelay = false)
        {
            if (delay <= 0) {
                return;
            }
            if ((!ignoreMinDelay) && (delay < MIN_NOTIFICATION_DELAY)) {
                return;
            }
            InitUTNotification();
            // The Manager may still be initializing after the call above. In that case the request
            // is dropped, not queued.
            if (!Manager.Instance.Initialized) {
                LOGGER.LogInfo("Will not schedule notification with type '{0}' since the notification service is not initialized!", type);
                return;
            }
            int id = notificationConfig.GetNotificationId(type);
            // The message is looked up by type. For example, QUEST_READY_TO_START becomes
            // "notification_quest_ready_to_start_message".
            string notificationKey = "notification_" + type.ToLower() + "_message";
            // Use app name as title
            var title = "";
            var message = GlobalContext.GetService<LocalizationService>().GetText(notificationKey);
            string sound = "default";
            Dictionary<string, string> data = null;

            // Every notification is given the same group value, which the summary notification
            // below shares.
            data = new Dictionary<string, string>() {
                            { "notification_group", "com.android.galbezo.testgroup" },
                        };

            title = Application.productName;

            LOGGER.LogInfo("Schedule local notification: {0} in {1}", type, delay);
            Manager.Instance.ScheduleNotification(delay, title, message, id, data, sound, -1, null);
            // The counter is raised only after a notification was actually handed to the Manager.
            scheduledNotifications++;

            // Schedule summary on Android, always 2 notifications behind (first summary notification is always hidden)
            if (scheduledNotifications == 2) {
                // Fires only on the second notification since the last reset. It is placed one
                // second after that notification, so a delay of 300 gives a summary at 301.
                ScheduleSummaryNotification(delay + 1);
            }
        }

        private void ScheduleSummaryNotification(int delay)
        {
            var data = new Dictionary<string, string>() {
                { "notification_group_summary", "true" },
                { "notification_group", "com.android.galbezo.testgroup" },
            };
        // The id comes from this object's hash code, so every summary from this service instance
        // uses the same id.
        Manager.Instance.ScheduleNotification(delay, "Summary of notifications Title", "summary", this.GetHashCode(), data, null, -1, null);
        }

        public void Delete(string type)
        {
        }

        /// <summary>
        /// If the Manager is not initialized, this only starts initialization and returns.
        /// OnInitialized then calls back in to do the clearing.
        /// </summary>
        public void ClearNotificationShade()
        {
            if (!Manager.Instance.Initialized) {
                InitUTNotification();
                return;
            }
            LOGGER.LogInfo("Clear all notifications!");
            Manager.Instance.HideAllNotifications();
            // Hides shown notifications and cancels pending ones. Anything scheduled when going to
            // the background is therefore gone on return.
            Manager.Instance.CancelAllNotifications();
        }

        /// <summary>
        /// Also removes OnPlayerLoaded in case the user never loaded and the once-listener is still
        /// attached.
        /// </summary>
        public void Dispose()
        {
            GlobalContext.GetSignal<GameToBackgroundSignal>().RemoveListener(OnGameToBackground);
            GlobalContext.GetSignal<GameFromBackgroundSignal>().RemoveListener(OnGameFromBackground);
            GlobalContext.GetSignal<UserLoadedSignal>().RemoveListener(OnPlayerLoaded);
        }

        private void OnGameFromBackground(TimeSpan timeSpan)
        {
            ClearNotificationShade();
        }

        private void OnGameToBackground()
        {
            ScheduleActiveEvents();
        }
    }
}
