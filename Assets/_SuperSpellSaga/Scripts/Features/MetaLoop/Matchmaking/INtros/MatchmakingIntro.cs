/*
 * Base widget for matchmaking intro screens. At initialization it wires up the animator, the
 * cancel button and an optional bot match widget. After that it forwards a user cancel or a bot
 * match request as an abort reason to the cancel callback set by its owner. StartMatch plays the
 * start animation and runs the finished callback once the animator leaves that state.
 * MatchmakingIntro<T> narrows Setup to a typed setup object.
 */
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using Assets.Source.Prefabed;
using System;
using static Assets._SuperSpellSaga.Scripts.Game.Match.MatchTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Matchmaking.INtros
{
    public class MatchmakingIntro : AWidget
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        [PrefabLink]
        private Button cancelButton;

        [SerializeField]
        private BotMatchWidget botMatchWidget;

        private Action finishedCallback;

        private Action<EMatchmakingAbortedReason> cancelCallback;

        protected override void InitializeWidget()
        {
            base.InitializeWidget();

            // The finished callback fires when the animator leaves the StartMatch state, not when
            // it enters it, so the animation has played through first.
            animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "StartMatch", OnAnimationFinished);
            cancelButton.onClick.AddListener(OnCanceled);

            // The bot match widget is optional; every use of it is guarded by a null check.
            if (botMatchWidget != null)
            {
                botMatchWidget.Initialize();

                botMatchWidget.OnBotMatchRequested += OnBotMatchRequested;
                botMatchWidget.SetInteractable(true);
            }
        }

        /// <summary>
        /// Drops both callbacks so a disposed intro no longer reports a finish or a cancel to its
        /// former owner.
        /// </summary>
        public virtual void Dispose()
        {
            finishedCallback = null;
            cancelCallback = null;
        }

        public virtual void Setup(IMatchmakingIntroSetup setup)
        {
        }

        public void SetCancelable(bool canBeCanceled)
        {
            cancelButton.gameObject.SetActive(canBeCanceled);
        }

        public void SetBotMatchAvailable(bool isAvailable)
        {
            if (botMatchWidget != null)
            {
                botMatchWidget.SetVisible(isAvailable);
            }
        }

        public void SetCancelCallback(Action<EMatchmakingAbortedReason> callback)
        {
            cancelCallback = callback;
        }

        public void StartMatch(Action callback)
        {
            finishedCallback = callback;

            // Locks the bot match button while the start animation plays.
            if (botMatchWidget != null)
            {
                botMatchWidget.SetInteractable(false);
            }

            animator.SetTrigger("StartMatch");
        }

        protected void CancelMatchmaking(EMatchmakingAbortedReason reason)
        {
            cancelCallback.TryInvoke(reason);
        }

        private void OnAnimationFinished()
        {
            // The callback is cleared after use, so it runs once for each StartMatch. Disabling
            // the animator stops it from updating after the intro is done.
            finishedCallback.TryInvoke();
            finishedCallback = null;

            animator.enabled = false;
        }

        private void OnCanceled()
        {
            CancelMatchmaking(EMatchmakingAbortedReason.UserCancelRequested);
        }

        private void OnBotMatchRequested()
        {
            CancelMatchmaking(EMatchmakingAbortedReason.StrongBotMatchRequested);
        }
    }

    public class MatchmakingIntro<T> : MatchmakingIntro where T : class, IMatchmakingIntroSetup
    {
        /// <summary>
        /// Sealed so subclasses override only the typed Setup. A setup of a different type arrives
        /// there as null.
        /// </summary>
        public sealed override void Setup(IMatchmakingIntroSetup setup)
        {
            T typedSetup = setup as T;
            Setup(typedSetup);
        }

        protected virtual void Setup(T setup)
        {
        }
    }
}
