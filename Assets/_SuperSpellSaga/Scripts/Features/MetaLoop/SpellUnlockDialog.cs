/*
 * Shows a newly unlocked spell card and keeps it on screen until two things have happened, in
 * either order: the show animation has reached its Idle state and the reward promise has resolved.
 * OnOpen reads the context, fills the visuals, starts listening to the promise and replays the
 * animator from Hidden with IsVisible set. OnShown (animator event) and OnPromiseResolved (promise
 * callback) each enter idle only if the other has already happened, using presentationState and
 * promiseResolved. In idle a click clears IsVisible, and leaving the Hide state runs the finished
 * callback and closes the dialog. A failed promise closes the dialog at once.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Common.Widgets;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.QuestRewardDialog;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using Assets._SuperSpellSaga.Scripts.UISystem.Extensions;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using DG.Tweening;
using GameUtilities.Communication.Registries.impl;
using RSG;
using Galbezo.Promises;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop
{
	public class SpellUnlockDialog : ADialog
	{
		/// <summary>
		/// Idle and Hide are used as state names for animator event listeners, Hidden as a state to
		/// Play, and IsVisible as a bool parameter.
		/// </summary>
		private static class AnimatorParameters
		{
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");

			public static readonly int Idle = Animator.StringToHash("Idle");

			public static readonly int Hidden = Animator.StringToHash("Hidden");

			public static readonly int Hide = Animator.StringToHash("Hide");
		}

		/// <summary>
		/// Order matters: EnterIdleState compares with &gt;= Idle, so Idle and Hiding must stay
		/// last.
		/// </summary>
		private enum EPresentationStates
		{
			Hidden,
			Show,
			WaitForPromise,
			Idle,
			Hiding
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private LocalizedTextComponent spellNameTxt;

		[SerializeField]
		private LocalizedTextComponent categoryNameTxt;

		[SerializeField]
		private Image spellCategoryIcon;

		[SerializeField]
		private SpellCardVisualizer spellCardVisualier;

		[SerializeField]
		private Button clickArea;

		[SerializeField]
		private ContinueOverlay continueOverlay;

		[NonSerialized]
		private EPresentationStates presentationState;

		/// <summary>
		/// Lets OnShown tell whether the reward arrived before the show animation finished.
		/// </summary>
		private bool promiseResolved;

		private Action finishedCallback;

		private PromiseListener<Reward> activeListener;

		protected override void InitializeView()
		{
			base.InitializeView();
			base.CurrencyBar = null;
			base.Banderole = null;
			clickArea.onClick.AddListener(OnClicked);
			animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, AnimatorParameters.Idle, OnShown);
			animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.Hide, OnHidden);
			continueOverlay.Hide(true);
			continueOverlay.SetDefaultContinueText();
		}

		protected override void OnClose()
		{
			base.OnClose();
			// activeListener is only created when a context was present in OnOpen.
			if (activeListener != null)
			{
				activeListener.Dispose();
			}
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			// Reset on every open so a reopened dialog does not carry over the previous run's
			// state.
			presentationState = EPresentationStates.Show;
			promiseResolved = false;
			SpellUnlockDialogContext context = base.GetContext<SpellUnlockDialogContext>();
			if (context != null)
			{
				finishedCallback = context.FinishedCallback;
				UpdateVisuals(context.Spell);
				activeListener = new PromiseListener<Reward>(context.Promise, OnPromiseResolved, OnPromiseFailed);
			}
			continueOverlay.Hide(true);
			// Restarting from Hidden at time 0 replays the full show animation on every open.
			animator.Play(AnimatorParameters.Hidden, 0, 0f);
			animator.SetBool(AnimatorParameters.IsVisible, true);
		}

		private void UpdateVisuals(SpellDefinition spell)
		{
			spellCardVisualier.SetSpell(spell, null);
			spellNameTxt.SetText(new LocalizedText(spell.Description.Name));
			categoryNameTxt.SetText(new LocalizedText(spell.Category.CategoryName));
			spellCategoryIcon.sprite = spell.Category.UiIcon;
		}

		private void OnShown()
		{
			// Promise already resolved: go idle now; otherwise OnPromiseResolved will do it later.
			if (promiseResolved)
			{
				EnterIdleState();
			}
			else
			{
				presentationState = EPresentationStates.WaitForPromise;
			}
		}

		private void EnterIdleState()
		{
			// Makes the call idempotent and keeps a late promise result from pulling the dialog
			// back out of Hiding.
			if (presentationState >= EPresentationStates.Idle)
			{
				return;
			}
			presentationState = EPresentationStates.Idle;
			GlobalContext.GetService<GlobalAchievementService>().ForceAchievementUpdate(global::_SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers.EPlayerStatTypes.SpellsUnlocked);
			continueOverlay.Show(false);
		}

		private void OnHidden()
		{
			presentationState = EPresentationStates.Hidden;
			if (finishedCallback != null)
			{
				finishedCallback();
			}
			RequestClose();
		}

		private void OnClicked()
		{
			// Clicks during the show animation or while waiting for the promise are ignored, so
			// the card cannot be skipped early.
			if (presentationState == EPresentationStates.Idle)
			{
				presentationState = EPresentationStates.Hiding;
				continueOverlay.Hide(false);
				animator.SetBool(AnimatorParameters.IsVisible, false);
			}
		}

		/// <summary>
		/// The parameter holds the exception; the dialog closes without running finishedCallback.
		/// </summary>
		private void OnPromiseFailed(Exception reward)
		{
			RequestClose();
		}

		private void OnPromiseResolved(Reward reward)
		{
			promiseResolved = true;
			// While the show animation is still running (state Show), OnShown will enter idle
			// instead.
			if (presentationState == EPresentationStates.WaitForPromise)
			{
				EnterIdleState();
			}
		}
	}
}
