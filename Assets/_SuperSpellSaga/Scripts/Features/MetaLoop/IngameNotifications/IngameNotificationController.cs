/*
 * Queues, shows and recycles in-game notification widgets in response to global signals.
 * ShowNotification hashes the localized message into an id, removes any existing notification with
 * that id, takes a pooled widget and starts PerformNotification. That coroutine waits for a free
 * slot, the minimum delay since the last display and a foreground dialog that allows the type. An
 * entry moves from the scheduled list to the active list when it displays, and its widget goes
 * back to the pool when its hide animation ends or it is cancelled. Both lists, the pool and the
 * next allowed display time are shared by all coroutines, so list membership decides which path
 * pools a widget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Core.Services;
using Assets._SuperSpellSaga.Scripts.Features.Localization;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Entities.States;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.Services;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial.View;
using Assets._SuperSpellSaga.Scripts.UISystem.Controllers;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using UnityEngine;
using UnityUtilities.Patterns;
using UnityUtilities.Pooling;
using UnityUtilities.UI.impl;
using static Assets._SuperSpellSaga.Scripts.UISystem.View.impl.DialogRegisterer;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public class IngameNotificationController : MonoBehaviour
    {
        [SerializeField] private List<NotificationConfig> notificationConfigs;
        [SerializeField] private IngameNotification prefab;
        [SerializeField] private Transform container;
        [SerializeField] private UILayouter layouter;
        /// <summary>
        /// Caps how many notifications show at once and also sets the pool's starting size.
        /// </summary>
        [SerializeField] private int maxSimultaneousNotifications = 3;
        /// <summary>
        /// Minimum seconds between one notification starting to display and the next, enforced
        /// through nextNotificationTime.
        /// </summary>
        [SerializeField, Range(0, 3)] private float delayBetweenNotifications = 0.6f;
        [SerializeField] private ENotificationSpawn spawnPosition;

        private ComponentPool<IngameNotification> pool;
        private List<ActiveNotification> activeNotifications, scheduledNotifications;

        private readonly static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(IngameNotificationController));

        private DialogController dialogController;
        private DateTime nextNotificationTime = DateTime.MinValue;

        /// <summary>
        /// Looked up from the global context on first use and cached after that.
        /// </summary>
        private DialogController DialogController =>
            this.dialogController ?? (this.dialogController = GlobalContext.GetService<DialogControllerService>().Controller);

        private void Awake()
        {
            this.activeNotifications = new();
            this.scheduledNotifications = new();

            // Prefilled with maxSimultaneousNotifications widgets under the container; Awake runs
            // before OnEnable, so the pool exists before any signal can reach ShowNotification.
            this.pool = new(this.prefab, this.maxSimultaneousNotifications)
            {
                Parent = this.container
            };

            this.pool.FillPool();
        }

        private void OnEnable()
        {
            GlobalContext.GetSignal<ShowIngameNotificationSignal>().AddListener(this.ShowNotification);
            GlobalContext.GetSignal<CancelIngameNotificationSignal>().AddListener(this.CancelNotification);
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().AddListener(this.HideNotificationsOfType);
        }

        private void OnDisable()
        {
            GlobalContext.GetSignal<ShowIngameNotificationSignal>().RemoveListener(this.ShowNotification);
            GlobalContext.GetSignal<CancelIngameNotificationSignal>().RemoveListener(this.CancelNotification);
            GlobalContext.GetSignal<HideIngameNotificationsSignal>().RemoveListener(this.HideNotificationsOfType);

            // Merging the scheduled entries into the active list lets one loop pool every widget,
            // and stopping all coroutines afterwards ends any waits or animations still running.
            this.activeNotifications.AddRange(this.scheduledNotifications);

            foreach (var notification in this.activeNotifications)
                this.pool.Pool(notification.Widget);

            this.activeNotifications.Clear();
            this.scheduledNotifications.Clear();
            this.StopAllCoroutines();
        }

        public void ShowNotification(IngameNotificationContext context)
        {
            // Hashing the localized message means a second request with the same text replaces the
            // first one instead of stacking beside it.
            var id = context.Message.Localize().GetHashCode();
            PoolNotification(id);

            var notification = new ActiveNotification(id, context);
            this.scheduledNotifications.Add(notification);

            // The widget is taken from the pool at scheduling time, so queued notifications
            // already hold a widget and must return it when cancelled.
            notification.Widget = this.pool.Get();

            // A default config is used when the type is None or has no matching entry; its
            // Lifetime of 0 makes the countdown end at once unless the context sets DisplayTime.
            var config = new NotificationConfig();

            if (context.NotificationType != ENotificationType.None)
                config = this.notificationConfigs.Find(x => x.Type == context.NotificationType) ?? config;

            LOGGER.LogDebug($"Showing notification of type {context.NotificationType}, Message: {context.Message.Localize()}");
            notification.Widget.Setup(config, context);
            notification.Coroutine = StartCoroutine(this.PerformNotification(notification));
            UpdatePendingCount();
        }

        public void HideNotificationsOfType(ENotificationType type, bool includeScheduled)
        {
            LOGGER.LogDebug($"Hiding notifications of type {type}{(includeScheduled ? ", including scheduled." : ".")}");

            // Both loops run backwards because CancelNotification removes entries from the list
            // being walked.
            if (includeScheduled)
            {
                for (int i = this.scheduledNotifications.Count - 1; i >= 0; i--)
                {
                    var notification = this.scheduledNotifications[i];

                    if (notification.Context.NotificationType == type)
                        this.CancelNotification(notification.Id);
                }
            }

            for (int i = this.activeNotifications.Count - 1; i >= 0; i--)
            {
                var notification = this.activeNotifications[i];

                if (notification.Context.NotificationType == type)
                    this.CancelNotification(notification.Id);
            }
        }

        public void CancelNotification(int id)
        {
            // The active list is searched first, so an active entry is found before a scheduled
            // one with the same id.
            var notification = this.activeNotifications.Find(x => x.Id == id) ?? this.scheduledNotifications.Find(x => x.Id == id);

            if (notification != null)
            {
                LOGGER.LogDebug($"Cancelling notification of type {notification.Context.NotificationType}, Message: {notification.Context.Message.Localize()}");

                if (notification.Coroutine != null)
                    this.StopCoroutine(notification.Coroutine);

                // An active widget plays its hide animation and is pooled by OnDismissed when that
                // finishes.
                if (this.activeNotifications.Remove(notification))
                {
                    StartCoroutine(notification.Widget.Hide());
                    notification.Widget.Dismiss(this.OnDismissed);
                }

                // A scheduled widget has never been shown, so it goes back to the pool at once.
                if (this.scheduledNotifications.Remove(notification))
                    this.pool.Pool(notification.Widget);
            }

            UpdatePendingCount();
        }

        /// <summary>
        /// Removes at most one entry with this id, checking the active list first, stops its
        /// coroutines and pools its widget straight away with no hide animation.
        /// </summary>
        private void PoolNotification(int notificationId)
        {
            var scheduledIndex = this.scheduledNotifications.FindIndex(x => x.Id == notificationId);
            var activeIndex = this.activeNotifications.FindIndex(x => x.Id == notificationId);

            if (activeIndex >= 0)
            {
                var notification = this.activeNotifications[activeIndex];
                this.activeNotifications.RemoveAt(activeIndex);
                StopCoroutine(notification.Coroutine);
                if (notification.Animation != null)
                    StopCoroutine(notification.Animation);
                this.pool.Pool(notification.Widget);
                return;
            }

            if (scheduledIndex >= 0)
            {
                var notification = this.scheduledNotifications[scheduledIndex];
                this.scheduledNotifications.RemoveAt(scheduledIndex);
                StopCoroutine(notification.Coroutine);
                this.pool.Pool(notification.Widget);
            }
        }

        private IEnumerator PerformNotification(ActiveNotification notification)
        {
            // Keeps the wait message to one log line per wait phase.
            var emitLog = true;

            while (!GetNotificationSlotAvailable(ref emitLog)) yield return new WaitForEndOfFrame();

            // Reset so the dialog wait can also log once.
            emitLog = true;

            while (!GetNotificationCanShow(notification.Context.NotificationType, ref emitLog)) yield return new WaitForEndOfFrame();

            LOGGER.LogDebug($"Displaying notification of type {notification.Context.NotificationType}, Message: {notification.Context.Message.Localize()}");
            // Moving the entry into the active list is what the slot check counts. With a delay of
            // 0.6, the next waiting notification can display no sooner than 0.6 s after this one.
            this.scheduledNotifications.Remove(notification);
            this.activeNotifications.Add(notification);
            this.nextNotificationTime = DateTime.Now.AddSeconds(this.delayBetweenNotifications);

            var widget = notification.Widget;

            // Spawn position decides whether new widgets go above or below the ones already in the
            // container.
            if (this.spawnPosition == ENotificationSpawn.First)
                widget.transform.SetAsFirstSibling();
            else
                widget.transform.SetAsLastSibling();

            // Shows how many notifications are still queued behind this one.
            widget.UpdatePendingStack(this.scheduledNotifications.Count);
            yield return null;
            // The running animation is stored so PoolNotification can stop it; Show returns when
            // the lifetime runs out or the widget is dismissed.
            notification.Animation = StartCoroutine(widget.Show());
            yield return notification.Animation;
            notification.Animation = StartCoroutine(widget.Hide());
            yield return notification.Animation;
            notification.Animation = null;

            // After one more frame the widget's own coroutines are stopped, then it is pooled and
            // leaves the active list.
            yield return null;
            widget.StopAllCoroutines();
            this.pool.Pool(widget);
            this.activeNotifications.Remove(notification);
        }

        private bool GetNotificationSlotAvailable(ref bool showLog)
        {
            // Both the delay and the cap must allow it: with max 3 and three active entries this
            // is false even after the delay has passed.
            var canShow = this.nextNotificationTime <= DateTime.Now && this.activeNotifications.Count < this.maxSimultaneousNotifications;

            if (showLog && !canShow)
            {
                LOGGER.LogDebug("Notification cannot currently display, waiting for free slot.");
                showLog = false;
            }

            return canShow;
        }

        private bool GetNotificationCanShow(ENotificationType type, ref bool showLog)
        {
            // Only a foreground dialog that implements INotifyableDialog and allows the type lets
            // a notification through; no dialog at all also blocks it.
            var foregroundDialog = this.DialogController.GetForegroundDialog();
            var notifyableDialog = foregroundDialog as INotifyableDialog;

            // Challenge notifications wait while a guided tutorial is active; this early return
            // skips the log line.
            if (type == ENotificationType.Challenge &&
                GlobalContext.GetService<TutorialService>().IsGuidedTutorialActive)
            {
                return false;
            }

            var canShow = notifyableDialog != null && notifyableDialog.NotificationAllowed(type);

            if (showLog && !canShow)
            {
                showLog = false;
                LOGGER.LogDebug($"Notifications paused because notification type {type} is forbidden on dialog: {(foregroundDialog != null ? foregroundDialog.GetType().Name : "NULL")}");
            }

            return canShow;
        }

        /// <summary>
        /// Sends the current queue length to every visible widget.
        /// </summary>
        private void UpdatePendingCount()
        {
            var pendingCount = this.scheduledNotifications.Count;

            foreach (var notification in this.activeNotifications)
                notification.Widget.UpdatePendingStack(pendingCount);
        }

        /// <summary>
        /// Called by a cancelled widget once its hide animation has finished.
        /// </summary>
        private void OnDismissed(IngameNotification notification) =>
            this.pool.Pool(notification);

        /// <summary>
        /// One entry per requested notification, tracking its widget and the coroutines that need
        /// stopping while it moves between the scheduled and active lists.
        /// </summary>
        private class ActiveNotification
        {
            public readonly int Id;
            public readonly IngameNotificationContext Context;
            public IngameNotification Widget;
            public Coroutine Coroutine;
            public Coroutine Animation;

            public ActiveNotification(int id, IngameNotificationContext context)
            {
                this.Id = id;
                this.Context = context;
            }
        }
    }
}
