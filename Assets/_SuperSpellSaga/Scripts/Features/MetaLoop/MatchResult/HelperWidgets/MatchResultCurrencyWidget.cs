/*
 * Shows a currency amount as localized number text and animates changes to it. AnimateChange picks
 * an add or subtract trigger, scales the animator's change clip so its configured length fits the
 * requested duration, and starts a DOTween counter in the nested AddAnimation. Each tweened
 * integer goes back through UpdateAmount into one shared LocalizedNumber. SetAmount and
 * StopAnimation first cut any running counter short, so the text and animator settle on one state.
 * InitializeWidget has to run before SetAmount or AnimateChange, because both use the number and
 * counter it creates.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using DG.Tweening;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using System;
using UnityEngine;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityUtilities.Extensions;
using LocalizedNumber = Assets._SuperSpellSaga.Scripts.Features.Localization.Entities.LocalizedNumber;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public class MatchResultCurrencyWidget : AWidget
	{
		[SerializeField]
		private LocalizedTextComponent amountTxt;
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private float addAnimationLength;

		[SerializeField]
		private Transform currencyAnchor;
		public Transform CurrencyAnchor => currencyAnchor;

		private AddAnimation addAnimation;
		private LocalizedNumber amountText;

		protected override void InitializeWidget ()
		{
			base.InitializeWidget();

			// A single LocalizedNumber is kept and changed in place. UpdateAmount can then refresh
			// the text with UpdateText and never needs to call SetText again.
			amountText = new LocalizedNumber(0);
			amountTxt.SetText(amountText);

			addAnimation = new AddAnimation(UpdateAmount);
		}

		public void SetVisible (bool isVisible, bool instant = false)
		{
			animator.SetBool(AnimatorParameters.IsVisible, isVisible);
			if (instant)
			{
				// Sounds tied to the animator are stopped before the jump, so an interrupted show
				// or hide does not keep playing audio.
				SoundUtility.StopAllSounds(animator);
                if (isVisible)
                {
                    animator.Play(AnimatorParameters.IdleState);
                }
                else
                {
                    animator.Play(AnimatorParameters.HiddenState);
                }
				// Evaluates the animator right away, so the forced state is posed this frame and
				// not on the next animator tick.
				animator.Update(Mathf.Epsilon);
			}
		}

		public void SetAmount (int amount)
		{
			// Stopping completes a running counter, which writes its old end amount; the
			// UpdateAmount call below then overwrites it with the requested amount.
			StopAnimation();
			UpdateAmount(amount);
		}

		private void UpdateAmount (int amount)
		{
			amountText.SetNumber(amount);
			amountTxt.UpdateText();
		}

		public void AnimateChange (int startAmount, int endAmount, float duration, Ease ease = Ease.Linear)
		{
			StopAnimation();

			// Equal start and end amounts fall to the Subtract trigger.
			int trigger = startAmount < endAmount ? AnimatorParameters.AddTrigger : AnimatorParameters.SubtractTrigger;
			animator.SetTrigger(trigger);

			// Example: a clip length of 1.5 and a duration of 3 give speed 0.5, so the clip
			// stretches to last as long as the counter.
			float speed = addAnimationLength / duration;
			animator.SetFloat(AnimatorParameters.ChangeSpeed, speed);

			addAnimation.Play(startAmount, endAmount, duration, ease);
		}

		public void StopAnimation ()
		{
			SoundUtility.StopAllSounds(animator);
			addAnimation?.Stop();

			// The idle pose is forced only while IsVisible is set, so stopping leaves a hidden
			// widget hidden.
			if (animator.GetBool(AnimatorParameters.IsVisible))
			{
				animator.Play(AnimatorParameters.IdleState);
			}
		}

		private static class AnimatorParameters
		{
			public static readonly int AddTrigger = Animator.StringToHash("Add");
			public static readonly int SubtractTrigger = Animator.StringToHash("Subtract");
			public static readonly int ChangeSpeed = Animator.StringToHash("ChangeSpeed");
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");
			public static readonly int IdleState = Animator.StringToHash("Idle");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}

		/// <summary>
		/// Holds the integer that the tween reads and writes. It forwards every step to the widget
		/// through the callback.
		/// </summary>
		private class AddAnimation
		{
			private readonly Action<int> updateCallback;

			private Tweener tweener;
			private int currentAmount;

			public AddAnimation (Action<int> updateCallback)
			{
				this.updateCallback = updateCallback;
			}

			public void Play(int startAmount, int endAmount, float duration, Ease ease)
			{
				Stop();

				currentAmount = startAmount;
				// DOTween interpolates between the getter and setter integers, so the text counts
				// from startAmount to endAmount over the duration.
				tweener = DOTween.To(GetAmount, UpdateAmount, endAmount, duration).SetEase(ease);
			}

			private int GetAmount () => currentAmount;

			private void UpdateAmount (int amount)
			{
				currentAmount = amount;
				updateCallback(currentAmount);
			}

			public void Stop ()
			{
				// Only a playing tween is killed. Kill(true) completes it first, so the setter
				// receives endAmount before the tween is discarded.
				if(tweener != null && tweener.IsPlaying())
				{
					tweener.Kill(true);
				}
			}
		}
	}
}
