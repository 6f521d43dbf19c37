/*
 * Displays a hero rank and drives animator states for rank changes and for a timed consuming flag.
 * PrepareRankChange shows the widget instantly, writes the previous rank into the text, and stores
 * the new rank and the RankUp or RankDown state in fields. AnimateRankChange then plays that state
 * from its start, and Event_UpdateRank writes the stored new rank when the clip calls it.
 * StopRankChange and ShowRankChangeInstantly both read those fields, so they depend on a prepare
 * having run. Consumption runs as a coroutine that holds IsConsuming for a set number of seconds.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem.Helpers;
using System.Collections;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using UnityEngine;
using UnityUtilities.Extensions;
using LocalizedNumber = Assets._SuperSpellSaga.Scripts.Features.Localization.Entities.LocalizedNumber;
using Random = UnityEngine.Random;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MatchResult.HelperWidgets
{
	public class MatchResultHeroRankWidget : AWidget
	{
		[SerializeField]
		private LocalizedTextComponent rankTxt;
		[SerializeField]
		private Animator animator;

		/// <summary>
		/// Rank shown once the clip event fires or the change is cut short.
		/// </summary>
		private int newRank;

		/// <summary>
		/// Hashed state (RankUp or RankDown) chosen by the last prepare.
		/// </summary>
		private int targetState;

		public void SetVisible (bool isVisible, bool instant = false)
		{
			animator.SetBool(AnimatorParameters.IsVisible, isVisible);
			// Unlike the other result widgets, there is no forced animator Update here, so the
			// jump is posed at the animator's next evaluation.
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
			}
		}

		public void SetRank(int rank)
		{
			rankTxt.SetText(new LocalizedNumber(rank));
		}

		public void AnimateConsumption (float duration)
		{
			// Earlier coroutines are stopped so an older consumption cannot clear IsConsuming in
			// the middle of a new one. Example: calling this with 2 and then with 3 one second
			// later would otherwise clear the flag after one more second.
			StopAllCoroutines();
			StartCoroutine(PerformConsumption(duration));
		}

		public void StopConsumption ()
		{
			SoundUtility.StopAllSounds(animator);
			StopAllCoroutines();

			// The flag is reset here because the stopped coroutine never reaches its own reset.
			animator.SetBool(AnimatorParameters.IsConsuming, false);
		}

		public void AnimateRankChange (int previousRank, int newRank)
		{
			PrepareRankChange(previousRank, newRank);

			animator.Play(targetState);
		}

		private void PrepareRankChange (int previousRank, int newRank)
		{
			StopAllCoroutines();

			// The widget is forced visible and idle before the rank state is chosen, so the change
			// starts from a known pose.
			SetVisible(true, true);

			this.newRank = newRank;
			SetRank(previousRank);

			// Equal ranks play RankDown.
			targetState = previousRank < newRank ? AnimatorParameters.RankUpState : AnimatorParameters.RankDownState;
		}

		public void StopRankChange ()
		{
			StopAllCoroutines();
			// Jumps near the end of the clip instead of 1.0 so the final pose is held rather than
			// the state finishing. The rank-update event may not fire, so the new rank is set
			// directly.
			SetRank(newRank);
			animator.Play(targetState, 0, 0.999f);
		}

		private IEnumerator PerformConsumption (float duration)
		{
			animator.SetBool(AnimatorParameters.IsConsuming, true);
			yield return new WaitForSeconds(duration);
			animator.SetBool(AnimatorParameters.IsConsuming, false);
		}

		/// <summary>
		/// Called by the rank change clip; it swaps the previous rank for the stored one partway
		/// through the animation.
		/// </summary>
		private void Event_UpdateRank ()
		{
			SetRank(newRank);
		}

		/// <summary>
		/// Reaches the same end pose as StopRankChange without playing the clip first, and writes
		/// the new rank directly.
		/// </summary>
		public void ShowRankChangeInstantly(int previousRank, int newRank)
		{
			PrepareRankChange(previousRank, newRank);

			SetRank(newRank);
			animator.Play(targetState, 0, 0.999f);
		}

		private static class AnimatorParameters
		{
			public static readonly int IsConsuming = Animator.StringToHash("IsConsuming");
			public static readonly int RankUpState = Animator.StringToHash("RankUp");
			public static readonly int RankDownState = Animator.StringToHash("RankDown");
			public static readonly int IsVisible = Animator.StringToHash("IsVisible");
			public static readonly int IdleState = Animator.StringToHash("Idle");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}
	}
}
