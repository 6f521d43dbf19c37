/*
 * Shows a team bonus multiplier split into a whole tier, shown as localized text, and a fractional
 * charge, shown on a progress bar. ChangeAnimation tweens a float between two bonuses through
 * SetBonus; each step updates the widget and fires the increase or decrease trigger whenever the
 * whole part changes. An IsIncreasing or IsDecreasing boolean is set when the tween starts and
 * cleared when it completes. InitializeWidget has to run before SetBonus or AnimateChange, because
 * both use the text and animation objects it creates.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using DG.Tweening;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;
using UnityUtilities.UI.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public class MatchResultTeamBonusWidget : AWidget
	{
		[SerializeField]
		private LocalizedTextComponent bonusTxt;
		[SerializeField]
		private Animator animator;

		[SerializeField]
		private ProgressBar chargingBar;

		/// <summary>
		/// One LocalizedText is reused; SetBonus changes its parameter and then asks the component
		/// to refresh.
		/// </summary>
		private LocalizedText bonusText;

		private ChangeAnimation changeAnimation;

		protected override void InitializeWidget ()
		{
			base.InitializeWidget();

			bonusText = new LocalizedText("label_teamBonusMultiplier", 0f);
			bonusTxt.SetText(bonusText);

			changeAnimation = new ChangeAnimation(this);
		}

		public void SetVisible (bool isVisible, bool instant = false)
		{
			animator.SetBool(AnimatorParameters.IsVisible, isVisible);
			if (instant)
			{
				SoundUtility.StopAllSounds(animator);
                if (isVisible)
                {
                    animator.Play(AnimatorParameters.IdleState);
                }
                else
                {
                    animator.Play(AnimatorParameters.HiddenState);
                }
				animator.Update(Mathf.Epsilon);
			}
		}

		public void SetBonus(float bonus)
		{
			// The cast truncates, so a bonus of 2.75 gives tier 2 and bar progress 0.75.
			int tier = (int) bonus;
			float progress = bonus - tier;

			chargingBar.SetProgress(progress);
			bonusText.SetParameters(tier);
			bonusTxt.UpdateText();
			// HasBonus is true for any positive bonus, including values below 1 whose shown tier
			// is 0.
			animator.SetBool(AnimatorParameters.HasBonus, bonus > 0f);
		}

		public void AnimateChange (float startBonus, float endBonus, float duration, Ease ease)
		{
			changeAnimation.Play(startBonus, endBonus, duration, ease);
		}

		public void StopChange ()
		{
			SoundUtility.StopAllSounds(animator);
			// Stopping jumps a running tween to its end bonus before killing it, so the widget
			// ends showing the target value.
			changeAnimation.Stop();
		}

		private static class AnimatorParameters
		{
			public static readonly int HasBonus = Animator.StringToHash("HasBonus");
			public static readonly int IsIncreasing = Animator.StringToHash("IsIncreasing");
			public static readonly int IsDecreasing = Animator.StringToHash("IsDecreasing");
			public static readonly int DecreaseNumber = Animator.StringToHash("DecreaseNumber");
			public static readonly int IncreaseNumber = Animator.StringToHash("IncreaseNumber");
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");
			public static readonly int IdleState = Animator.StringToHash("Idle");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}

		/// <summary>
		/// Holds the current bonus that the tween reads and writes. It also holds the trigger and
		/// boolean hashes for the current direction.
		/// </summary>
		private class ChangeAnimation
		{
			private readonly MatchResultTeamBonusWidget widget;

			private Tweener tweener;
			private float currentBonus;
			private int animationTrigger;
			private int animationBoolean;

			public ChangeAnimation (MatchResultTeamBonusWidget widget)
			{
				this.widget = widget;
			}

			public void Play (float startBonus, float endBonus, float duration, Ease ease)
			{
				Stop();

				// Equal start and end bonuses count as increasing.
				if (startBonus <= endBonus)
				{
					animationBoolean = AnimatorParameters.IsIncreasing;
					animationTrigger = AnimatorParameters.IncreaseNumber;
				}
				else
				{
					animationBoolean = AnimatorParameters.IsDecreasing;
					animationTrigger = AnimatorParameters.DecreaseNumber;
				}

				currentBonus = startBonus;

				// OnStart and OnComplete bracket the tween, so the direction boolean stays true
				// only while the value is moving.
				tweener = DOTween.To(GetBonus, SetBonus, endBonus, duration)
					.SetEase(ease)
					.OnStart(OnStart)
					.OnComplete(OnFinished);
			}

			public void Stop ()
			{
				// Only a playing tween is killed and cleared. A finished one keeps its reference
				// until the next Play replaces it.
				if(tweener != null && tweener.IsPlaying())
				{
					tweener.Kill(true);
					tweener = null;
				}
			}

			private float GetBonus () => currentBonus;

			private void SetBonus (float bonus)
			{
				// Compares whole parts before and after the step. Example: going from 1.9 to 2.05
				// gives 2 against 1, so one trigger fires. Crossing several tiers in a single step
				// still fires only once.
				if ((int)bonus != (int)currentBonus)
				{
					widget.animator.SetTrigger(animationTrigger);
				}

				// currentBonus is stored before the widget is updated because the tween's getter
				// reads it on later steps.
				currentBonus = bonus;
				widget.SetBonus(bonus);
			}

			private void OnStart ()
			{
				widget.animator.SetBool(animationBoolean, true);
			}

			private void OnFinished ()
			{
				widget.animator.SetBool(animationBoolean, false);
			}
		}
	}
}
