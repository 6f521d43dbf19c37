/*
 * Shows the points required for a stage reward as localized text and toggles the widget through an
 * animator's visible flag. An instant toggle stops animator sounds and jumps straight to the Idle
 * or Hidden state. StopAnimation always leaves the widget in its visible idle pose.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using LocalizedNumber = Assets._SuperSpellSaga.Scripts.Features.Localization.Entities.LocalizedNumber;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public class MatchResultStageRewardInfoWidget : AWidget
	{
		[SerializeField]
		private LocalizedTextComponent points;
		[SerializeField]
		private Animator animator;

		public void Initialize(int oldPoints, int newPoints)
		{
			// The text comes from a localization key formatted with the new point count.
			points.SetText(new LocalizedText("label_pointsRequired_matchResult", newPoints));
		}

		public void SetVisible (bool isVisible, bool instant)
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
				// Evaluates the animator immediately, so the forced state shows this frame.
				animator.Update(Mathf.Epsilon);
			}
		}

		public void StopAnimation ()
		{
			// Stopping always ends visible, even if the widget was hiding.
			SetVisible(true, true);
		}

		private static class AnimatorParameters
		{
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");
			public static readonly int IdleState = Animator.StringToHash("Idle");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}
	}
}
