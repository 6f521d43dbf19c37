/*
 * Runs one step of the match result flow that reveals an opponent reward. SetData loads and
 * instantiates spellbook visuals for the reward, and Show raises the animator's visible flag. When
 * the animator leaves its Show state, the widget opens a rewards dialog with an already resolved
 * reward promise. The flow's shown callback fires only after the dialog reports that its
 * presentation has finished. A private state enum gates these steps; Hide and HideInstantly set
 * Hidden so that a late state-left event opens no dialog.
 */
using Assets._SuperSpellSaga.Scripts.Features.AssetLoading;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Rewards.Intros.Helpers;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions.RewardDetails;
using Assets._SuperSpellSaga.Scripts.Meta.Rewards;
using System;
using Assets._SuperSpellSaga.Scripts.UISystem.Signals;
using UnityEngine;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public class OpponentRewardResultWidget : ResultFlowWidget
	{
		[Serializable]
		public class RewardData
		{
			public OpponentRewardDetailsDefinition Definition;
			public Reward Reward;
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Transform visualsContainer;

		[NonSerialized]
		private EStates state;

		private RewardData rewardData;

		private SpellbookAnimator spellbookAnimator;

		private static class AnimatorParameters
		{
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");
			public static readonly int ShowState = Animator.StringToHash("Show");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}

		public void SetData (RewardData rewardData)
		{
			this.rewardData = rewardData;

			// Any previous visuals are destroyed, so repeated SetData calls leave one spellbook
			// instance under the container.
			if (spellbookAnimator != null)
			{
				Destroy(spellbookAnimator.gameObject);
			}

			// The prefab path comes from the reward definition and is loaded through the global
			// asset loading service.
			SpellbookAnimator visualsPrefab = GlobalContext.GetService<AssetLoadingService>().LoadAsset<SpellbookAnimator>(rewardData.Definition.ResultVisualsPath);
			spellbookAnimator = Instantiate(visualsPrefab, visualsContainer);
		}

		protected override void InitializeWidget ()
		{
			base.InitializeWidget();

			// Registered once at initialization; OnShowFinished runs each time the animator leaves
			// the Show state.
			animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, AnimatorParameters.ShowState, OnShowFinished);
		}

		private void OnShowFinished ()
		{
			if (state == EStates.Hidden)
			{
				return;
			}

			state = EStates.WaitingForClick;

			var rewardContext = new RewardsDialogContext
			{
				RewardPromise = RSG.Promise<Reward>.Resolved(rewardData.Reward),
				CloseAutomatically = false
			};

			// The dialog's finished callback is what eventually reports this step as shown to the
			// flow.
			rewardContext.PresentationFinishedCallback += OnRewardPresentationFinished;

			GlobalContext.GetSignal<OpenDialogSignal>().Dispatch<RewardsDialog>(rewardContext);
		}

		public override void OnClicked ()
		{
			base.OnClicked();

			// The two checks run in order, so a click in either Show or WaitingForClick ends in
			// PresentingRewards. Clicks in other states change nothing.
			if (state == EStates.Show)
			{
				state = EStates.WaitingForClick;
			}

			if (state == EStates.WaitingForClick)
			{
				state = EStates.PresentingRewards;
			}
		}

		public override void HideInstantly ()
		{
			base.HideInstantly();

			state = EStates.Hidden;
			animator.Play(AnimatorParameters.HiddenState);
		}

		private void OnRewardPresentationFinished ()
		{
			state = EStates.Idle;
			// Completes the Show started by the flow and invokes the stored shown callback.
			OnShown();
		}

		protected override void Show ()
		{
			state = EStates.Show;
			animator.SetBool(AnimatorParameters.IsVisible, true);

			// force update, so animator events are triggered one frame earlier
			animator.Update(Mathf.Epsilon);
		}

		protected override void Hide ()
		{
			state = EStates.Hidden;

			// The rewards dialog is closed before visibility drops. OnHidden reports completion
			// right away, without waiting for the hide animation.
			GlobalContext.GetSignal<CloseDialogSignal>().Dispatch<RewardsDialog>();

			animator.SetBool(AnimatorParameters.IsVisible, false);
			OnHidden();
		}

		/// <summary>
		/// Called by an animation event; it needs SetData to have created the spellbook first, as
		/// does the spawn handler below.
		/// </summary>
		private void Event_HideSpellbook()
		{
			spellbookAnimator.Hide();
		}

		private void Event_SpawnSpellbook()
		{
			spellbookAnimator.Spawn(true);
		}

		private enum EStates
		{
			Hidden,
			Show,
			WaitingForClick,
			Idle,
			PresentingRewards
		}
	}
}
