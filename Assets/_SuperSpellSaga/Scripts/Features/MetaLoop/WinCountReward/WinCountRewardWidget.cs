/*
 * Shows progress toward a win-count reward as a filled circle and a current-of-required label, and
 * drives an animator whose integer State mirrors EWinCountRewardStates. Every state change goes
 * through SetState, which starts the cooldown timer for Cooldown and stops it for any other state;
 * when the timer's TimeLeft drops to zero the widget switches itself to Charging. GainPoint sets
 * an animator trigger. Entering the animator's GainPoint state starts a coroutine that animates
 * the circle fill, and leaving that state checks again for Collectable. The collect button asks
 * the IController whether the reward is collectable, so SetController must be called before the
 * button is used.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Components;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Extensions;
using Assets._SuperSpellSaga.Scripts.Features.Observable;
using Assets._SuperSpellSaga.Scripts.Features.SoundSystem;
using Assets._SuperSpellSaga.Scripts.Meta;
using Assets._SuperSpellSaga.Scripts.Network;
using Assets._SuperSpellSaga.Scripts.UISystem.Tweening.ActionComponent;
using Assets._SuperSpellSaga.Scripts.UISystem.View.impl;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityUtilities.Animation;
using UnityUtilities.Animation.AnimationEvents.Helpers;
using UnityUtilities.Extensions;

namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.WinCountReward
{
	public class WinCountRewardWidget : AWidget
	{
		[SerializeField]
		private Animator animator;

		[SerializeField]
		private Button collectButton;

		[SerializeField]
		private UICircle victoryCountCircle;

		[SerializeField]
		private LocalizedTextComponent victoryCountText;

		[SerializeField]
		private TextMeshProUGUI cooldownTxt;

		[SerializeField]
		private PopupWidgetVisualizer infoVisualizer;

		[SerializeField]
		private RectTransform iconAnchor;

		[SerializeField]
		private RectTransform victoryAppearPosition;

		[SerializeField]
		private Transform victoryParent;

		[SerializeField]
		private Transform victoryMovementAnchor;

		/// <summary>
		/// Its TimeLeft observable drives OnUpdateCooldown and the cooldown text.
		/// </summary>
		private CooldownTimer cooldownTimer;

		private int requiredPoints;

		private int currentPoints;

		private Coroutine runningPointAnimation;

		[SerializeField]
		private AAudioProvider pointRewardAudio;
		
		private IController controller;

		/// <summary>
		/// Raised when the GainPoint animator state is entered, right after the fill animation
		/// starts, not when it ends.
		/// </summary>
		public event Action FinishedPointGain;
		
		public RectTransform IconAnchor
		{
			get { return this.iconAnchor; }
		}

		public Transform VictoryParent
		{
			get { return this.victoryParent; }
		}

		public interface IController
		{
			bool IsWinCountRewardCollectable();

			void OnCollectReward();
		}

		public void SetController(IController controller)
		{
			this.controller = controller;
		}

		protected override void InitializeWidget()
		{
			base.InitializeWidget();
			cooldownTimer = new CooldownTimer();
			// OnUpdateCooldown is subscribed only when the observable is created here.
			if (cooldownTimer.TimeLeft == null)
			{
				cooldownTimer.TimeLeft = new Observable<float>();
				cooldownTimer.TimeLeft.Subscribe(OnUpdateCooldown);
			}
			collectButton.onClick.AddListener(this.UserActionCollectReward);
			collectButton.gameObject.SetActive(true);
			if (infoVisualizer == null)
			{
				LOGGER.LogWarning("infoVisualizer is null!");
			}
			else
			{
				infoVisualizer.gameObject.SetActive(true);
				infoVisualizer.Hide(instant: true);
			}
			// Event listeners are keyed on the animator state named GainPoint, which the GainPoint
			// trigger leads to.
			animator.AddEventListener(EAnimatorStateEventTypes.StateEntered, "GainPoint", OnGainPoint);
			animator.AddEventListener(EAnimatorStateEventTypes.StateLeft, "GainPoint", OnGainPointFinished);
		}

		protected override void DestroyWidget()
		{
			base.DestroyWidget();
			ClearTimer();
		}

		public void SetState(EWinCountRewardStates state, bool instant)
		{
			// The animator parameter takes the enum's numeric value, so reordering
			// EWinCountRewardStates changes which animator transitions fire.
			animator.SetInteger("State", (int)state);
			if (instant)
			{
				// Instant mode jumps straight to the animator state named after the enum member,
				// skipping transitions.
				animator.Play(state.ToString(), 0, 0f);
			}
			if (state != EWinCountRewardStates.Cooldown)
			{
				ClearTimer();
			}
			else
			{
				cooldownTimer.Start();
			}
		}

		private void OnUpdateCooldown(float oldValue, float newValue)
		{
			// A positive time left only refreshes the text; zero or less moves to Charging, which
			// also stops the timer through SetState.
			if (cooldownTimer.TimeLeft.Value > 0f)
			{
				UpdateCooldown();
			}
			else
			{
				SetState(EWinCountRewardStates.Charging, instant: false);
			}
		}

		public void Victory(int newAmount)
		{
			// Both transforms start at the appear position before the Victory animation plays.
			VictoryParent.position = victoryAppearPosition.position;
			victoryMovementAnchor.position = victoryAppearPosition.position;
			currentPoints = newAmount;
			animator.SetTrigger("Victory");
		}

		public void GainPoint(int newAmount)
		{
			currentPoints = newAmount;
			animator.SetTrigger("GainPoint");
			// The state can become Collectable right away; OnGainPointFinished checks again once
			// the animation state is left.
			if (currentPoints >= requiredPoints)
			{
				SetState(EWinCountRewardStates.Collectable, instant: false);
			}
		}

		public void CollectReward()
		{
			// Jumping to Collectable first makes the animator transition from Collectable into
			// Cooldown.
			SetState(EWinCountRewardStates.Collectable, instant: true);
			SetState(EWinCountRewardStates.Cooldown, instant: false);
		}

		private void OnGainPoint()
		{
			if (runningPointAnimation != null)
			{
				StopCoroutine(runningPointAnimation);
			}
			// Stopping the previous coroutine ensures only one fill animation runs at a time.
			runningPointAnimation=StartCoroutine(AnimatePointReward());
			this.FinishedPointGain.TryInvoke();
		}

		private void OnGainPointFinished()
		{
			if (currentPoints >= requiredPoints)
			{
				SetState(EWinCountRewardStates.Collectable, instant: false);
			}
		}

		private IEnumerator AnimatePointReward()
		{
			this.UpdateProgressTxt();
			// Called on entering GainPoint, so this reads the length of that state on layer 0.
			var animationLength = this.animator.GetCurrentAnimatorStateInfo(0).length;
			var time = 0f;
			// Example: 3 of 5 gives old 0.4 and new 0.6, so the fill goes from 40 to 60. The
			// clamps keep both values within 0..1: 0 points gives max(-0.2, 0) = 0, and 7 of 5
			// gives new 1.
			var oldProgress = Mathf.Max(((float) (this.currentPoints - 1) / (float) this.requiredPoints), 0f);
			var newProgress = Mathf.Min((float) this.currentPoints / (float) this.requiredPoints, 1f);

			var audioClip = this.pointRewardAudio.GetAudioClip();
			GlobalContext.GetService<AudioPlayerService>()
				.PlaySound(audioClip, EAudioCategory.Effect, false);

			while (time <= animationLength)
			{
				var val = Mathf.Lerp(oldProgress, newProgress, time / animationLength);
				this.victoryCountCircle.FillPercent = Mathf.RoundToInt(val * 100);
				yield return null;

				// Time advances after the yield, so the first frame shows the old progress
				// exactly; the assignment after the loop lands exactly on the new value.
				time += Time.deltaTime;
			}
			this.victoryCountCircle.FillPercent = Mathf.RoundToInt(newProgress * 100);
		}
		

		public void SetRequiredPointCount(int requiredPoints)
		{
			this.requiredPoints = requiredPoints;
			UpdateProgressTxt();
		}
		
		public void SetCurrentPoints(int currentPoints)
		{
			this.currentPoints = currentPoints;
			UpdateProgressTxt();
			// Uses the requiredPoints stored earlier; example: 2 of 5 gives a fill of 40.
			victoryCountCircle.FillPercent = (Mathf.RoundToInt((float) currentPoints / (float) requiredPoints * 100f));
		}

		public void SetCooldown(int remainingSeconds)
		{
			// Writes the seconds into TimeLeft and refreshes the text directly.
			cooldownTimer.TimeLeft.Value = remainingSeconds;
			UpdateCooldown();
		}

		private void UpdateCooldown()
		{
			LocalizationExtensions.SetLocalizedText(cooldownTxt, cooldownTimer.LocalizedTime);
		}

		private void UpdateProgressTxt()
		{
			victoryCountText.SetText(new LocalizedText("label_progress_winCountReward", currentPoints,requiredPoints));
		}

		private static readonly IGalbezoLogger LOGGER =
			LogManager.GetLogger(typeof(WinCountRewardWidget));

		public void UserActionCollectReward()
		{
			LOGGER.LogInfo("UserActionCollectReward Clicked");
			// The controller must be set by now. A collectable reward is only collected when the
			// network check passes and is otherwise dropped silently; a reward that is not
			// collectable toggles the info popup instead.
			if (controller.IsWinCountRewardCollectable())
			{
				if (!GlobalContext.GetService<NetworkService>().InternetReachable(true, false))
					return;
				
				controller.OnCollectReward();
			}
			else
			{
				infoVisualizer.Toggle(this);
			}
		}

		private void ClearTimer()
		{
			cooldownTimer.Stop();
		}

		public void SetAttractionAnchor()
		{
			// Uses the world-space centre of the appear rect, whereas Victory uses its transform
			// position.
			this.victoryParent.position = victoryAppearPosition.TransformPoint(victoryAppearPosition.rect.center);
		}
	}
}
