/*
 * Shows a spell stat upgrade by displaying the old value and then counting up the gained amount.
 * Setup stores the difference and resets the texts. Show sets the animator's IsVisible flag. When
 * the animator enters its "ShowUpgrade" state, a listener starts a count-up from 0 to the
 * difference, and the stored callback runs when the count-up ends. ShowInstant jumps the Show
 * animation close to its end and writes the final difference directly without running the
 * callback. Hide stops any running count-up.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities.Animation;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.SpellUpgrade
{
	public class SpellValueUpgradeWidget : AWidget
	{
		[SerializeField] private float valueAnimationLength = 0.2f;
		
		[SerializeField] private AdvancedAnimator animator;
		[SerializeField] private Image categoryIcon;
		[SerializeField] private LocalizedTextComponent categoryNameTxt;
		[SerializeField] private LocalizedTextComponent valueTxt;
		[SerializeField] private LocalizedTextComponent newValueTxt;

		private Action callback;
		private int deltaValue;
		/// <summary>
		/// Set by ShowInstant and cleared by Setup. While it is set, entering the ShowUpgrade state
		/// starts no count-up.
		/// </summary>
		private bool isSkipped;

		
		
		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			
			// Registered once at initialization, so every entry into the ShowUpgrade state calls
			// OnShowUpgrade.
			animator.Animator.AddEventListener(UnityUtilities.Animation.AnimationEvents.Helpers.EAnimatorStateEventTypes.StateEntered, "ShowUpgrade", OnShowUpgrade);
		}

		private void OnShowUpgrade()
		{
			if (!isSkipped)
				StartCoroutine(AnimateValue());
		}
		
		public void Setup(
			Sprite icon,
			ILocalizedText title,
			int oldValue,
			int newValue
			)
		{
			// Example: an old value of 12 and a new value of 15 give a delta of 3, which is the
			// amount the count-up reaches.
			deltaValue = newValue - oldValue;
			isSkipped = false;
			
			categoryIcon.sprite = icon;
			categoryNameTxt.SetText(title);
			valueTxt.SetText(new LocalizedNumber(oldValue));
			newValueTxt.SetText(EmptyText.Instance);
		}

		public void ShowInstant()
		{
			isSkipped = true;
			
			StopAllCoroutines();
			
			SetVisible(true);

			// Plays "Show" on layer 0 at normalized time 0.99, so the widget appears almost fully
			// shown right away.
			animator.Animator.Play("Show", 0, 0.99f);
			
			newValueTxt.SetText(new LocalizedRewardAmount(deltaValue));
		}
		
		public void Show(Action finishedCallback = null)
		{
			// Show itself only makes the widget visible. The callback runs later, at the end of
			// AnimateValue.
			callback = finishedCallback;
			
			SetVisible(true);
		}
		public void Hide()
		{
			// Stopping the coroutines here means an interrupted count-up never reaches its
			// callback.
			StopAllCoroutines();
			
			SetVisible(false);
		}

		private void SetVisible(bool isVisible)
		{
			animator.SetBool("IsVisible", isVisible);
		}
		
		private IEnumerator AnimateValue()
		{
			// One reward-amount object is reused and updated each frame instead of creating a new
			// one per step.
			LocalizedRewardAmount valueNumber = new(0);
			for (float duration = 0f; duration < this.valueAnimationLength; duration += Time.deltaTime)
			{
				// Example: with a length of 0.2 s, 0.1 s elapsed and a delta of 4, x is 0.5, Lerp
				// gives 2, and 2 is shown.
				float x = duration / this.valueAnimationLength;
				int amount = Mathf.RoundToInt(Mathf.Lerp(0f, deltaValue, x));
				valueNumber.SetAmount(amount);
				newValueTxt.SetText(valueNumber);
				yield return null;
			}
			// The loop ends before x reaches 1, so the exact delta is written after it.
			valueNumber.SetAmount(deltaValue);
			newValueTxt.SetText(valueNumber);
			
			callback.TryInvoke();
		}
	}
}
