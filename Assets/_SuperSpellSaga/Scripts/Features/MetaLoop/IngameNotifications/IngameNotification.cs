/*
 * Drives one pooled on-screen notification widget, set up from a per-type config and a per-call
 * context and then run through coroutines started by its owner. Setup fills the icon, texts,
 * buttons and background, using context values first and config values otherwise. Show plays the
 * show animation, hooks up the buttons and counts down a radial timer until the lifetime ends or a
 * dismissal arrives. Hide plays the hide animation, unhooks the buttons and hands the widget to
 * any stored dismiss callback. The dismissed flag is shared by the countdown, the accept handler
 * and both Dismiss methods, and Setup must run before Show so a reused widget starts clean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets.GameToolBox.GameUtilities.Pooling.api;
using Assets.GameToolBox.UnityUtilities.Animation;
using Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityUtilities.Animation;
using UnityUtilities.Extensions;


namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.IngameNotifications
{
    public class IngameNotification : MonoBehaviour, IPoolable
    {
        public int Id { get; private set; }
        public object[] Data;

        [SerializeField] private Animator animator;
        [SerializeField] private List<BackgroundType> backgrounds;
        [SerializeField] private LocalizedTextComponent titleText;
        [SerializeField] private LocalizedTextComponent messageText;
        [SerializeField] private LocalizedTextComponent acceptButtonText;
        [SerializeField] private LocalizedTextComponent pendingCount;
        [SerializeField] private GameObject[] pendingStack;
        [SerializeField] private RectTransform content;
        [SerializeField] private Image icon;
        [SerializeField] private Button acceptButton, dismissButton;
        [SerializeField] private UICircle dismissTimer;

        private float lifetime;
        private bool dismissed;

        private Action<IngameNotification> acceptCallback, dismissCallback;

        public void Setup(NotificationConfig notificationType, IngameNotificationContext context)
        {
            // A non-null DisplayTime from the context overrides the type's lifetime; a null one
            // falls back to the config.
            this.lifetime = context.DisplayTime ?? notificationType.Lifetime;
            this.icon.sprite = notificationType.Icon;
            this.icon.enabled = notificationType.Icon != null;
            this.acceptButton.gameObject.SetActive(notificationType.Type == ENotificationType.Challenge);
            this.acceptButtonText.SetText(context.Button ?? new LocalizedText(notificationType.ButtonKey));
            this.titleText.SetText(context.Title ?? new LocalizedText(notificationType.TitleKey));
            this.messageText.SetText(context.Message ?? new LocalizedText());
            // Id is the hash of the text actually rendered in the message field, so two
            // notifications with the same displayed text get the same Id.
            this.Id = this.messageText.TextComponent.text.GetHashCode();
            this.acceptCallback = context.Callback;
            // Pooled instances keep state from their last use, so the dismiss callback and the
            // dismissed flag are cleared here.
            this.dismissCallback = default;
            this.Data = context.Data;
            this.dismissed = default;

            // Enables each background whose type matches the config's type and disables every
            // other one.
            foreach (var background in this.backgrounds)
                background.Background.SetActive(background.Type == notificationType.Type);
        }

        /// <summary>
        /// Resets animator layer 0 to the hidden state, so a widget taken from the pool again
        /// starts hidden and not partway through an animation.
        /// </summary>
        public void BeforePool() =>
            this.animator.ResetLayer(0, Animator.StringToHash("hidden"));

        public void UpdatePendingStack(int count)
        {
            // Activates the first count stack objects: count 2 with four objects turns on indices
            // 0 and 1, and a count larger than the array turns them all on.
            for (int i = 0; i < this.pendingStack.Length; i++)
                this.pendingStack[i].SetActive(i < count);

            this.pendingCount.SetText(new LocalizedNumber(count, false));
            // The number label is hidden entirely when nothing is pending.
            this.pendingCount.gameObject.SetActive(count > 0);
        }

        public IEnumerator Show()
        {
            // The timer starts full, and the one-frame wait gives the layout a frame before the
            // show trigger fires.
            this.dismissTimer.FillPercent = 100;
            yield return null;

            this.animator.SetTrigger(States.Show);
            this.acceptButton.onClick.AddListener(this.OnSelect);
            this.dismissButton.onClick.AddListener(this.Dismiss);

            // Waiting for the animator to enter and then leave the show state delays the countdown
            // until the show animation has finished.
            yield return new WaitForAnimationStateEnter(this.animator, States.Show);
            yield return new WaitForAnimationStateLeave(this.animator, States.Show);

            var current = lifetime;

            // Ticks every 0.1 s: with lifetime 3, one tick leaves current at 2.9 and the fill at
            // (int)(100 * 2.9 / 3) = 96. A lifetime of 0 skips the loop, and a dismissal ends it
            // at the next tick.
            while (current > 0 && !this.dismissed)
            {
                yield return new WaitForSeconds(0.1f);
                current -= 0.1f;
                this.dismissTimer.FillPercent = (int)(100 * current / this.lifetime);
            }
        }


        public IEnumerator Hide()
        {
            this.animator.SetTrigger(States.Hide);
            this.acceptButton.onClick.RemoveListener(this.OnSelect);
            this.dismissButton.onClick.RemoveListener(this.Dismiss);

            yield return new WaitForAnimationStateEnter(this.animator, States.Hide);
            yield return new WaitForAnimationStateLeave(this.animator, States.Hide);

            // Runs only after the hide animation completes and passes this widget to the callback
            // stored by Dismiss(callback); Setup clears that callback, so it must be set after
            // Setup.
            this.dismissCallback.TryInvoke(this);
        }


        /// <summary>
        /// Only raises the flag; the countdown in Show sees it at its next 0.1 s tick and returns,
        /// and the owner then runs Hide.
        /// </summary>
        public void Dismiss() =>
            this.dismissed = true;

        public void Dismiss(Action<IngameNotification> callback)
        {
            this.dismissed = true;
            this.dismissCallback = callback;
        }

        /// <summary>
        /// The dismissed check stops a second accept after dismissal, and accepting also dismisses,
        /// which ends the countdown early.
        /// </summary>
        private void OnSelect()
        {
            if (this.dismissed)
                return;

            this.acceptCallback.TryInvoke(this);
            this.Dismiss();
        }

        /// <summary>
        /// Hashes are computed once and reused for every trigger and state check.
        /// </summary>
        private static class States
        {
            public static readonly int Hide = Animator.StringToHash("hide");
            public static readonly int Show = Animator.StringToHash("show");
        }

        /// <summary>
        /// Serializable so the inspector list can pair each background object with the notification
        /// type it belongs to.
        /// </summary>
        [Serializable]
        private struct BackgroundType
        {
            public GameObject Background;
            public ENotificationType Type;
        }
    }
}
