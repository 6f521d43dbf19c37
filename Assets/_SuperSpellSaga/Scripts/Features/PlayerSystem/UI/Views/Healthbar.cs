/*
 * Draws a fill bar with preview layers and DOTween animations. SetPercentage jumps straight to a
 * value. AnimatePercentage picks a rising or falling animation and makes it the single playing
 * one, stopping any earlier animation. targetPercentage holds the last value asked for, and the
 * next call animates from it unless an animation in the same direction is still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class Healthbar : MonoBehaviour {
		private enum EAnimationTypes {
			Positive, Negative
		}

		[SerializeField] private Image valueBar;
		[SerializeField] private Image positivePreview;
		[SerializeField] private Image negativePreview;
		[SerializeField] private float interpolationDelay;
		[SerializeField] private float interpolationDuration;
		[SerializeField] private Ease interpolationEase = Ease.Linear;

		private float targetPercentage;

		private HealthbarAnimation positiveAnimation;
		private HealthbarAnimation negativeAnimation;

		private HealthbarAnimation playingAnimation;

		private void Awake() {
			// Rising: positivePreview jumps to the target and valueBar tweens up to it. Falling
			// swaps the pair, so valueBar drops to the target at once and negativePreview tweens
			// down from the old value. For example, 1.0 to 0.6 leaves a shrinking strip between
			// 0.6 and 1.0.
			positiveAnimation = new HealthbarAnimation(EAnimationTypes.Positive, positivePreview, valueBar);
			negativeAnimation = new HealthbarAnimation(EAnimationTypes.Negative, valueBar, negativePreview);
		}

		public void SetPercentage(float percentage) {
			if (playingAnimation != null) {
				playingAnimation.Stop();
				playingAnimation = null;
			}

			targetPercentage = percentage;
			valueBar.fillAmount = targetPercentage;
			positivePreview.fillAmount = 0;
			negativePreview.fillAmount = 0;
		}

		public void AnimatePercentage(float percentage) {
			// This is an exact float compare. A repeated value starts nothing and leaves any
			// running tween alone.
			if (percentage == targetPercentage)
				return;

			float startPercentage = targetPercentage;
			EAnimationTypes type = percentage > targetPercentage ? EAnimationTypes.Positive : EAnimationTypes.Negative;

			bool playDelay = true;

			// Example: the bar falls from 1.0 to 0.6, then to 0.4 while the first tween runs. The
			// direction is the same, so the start is the tweened bar's current fill (say 0.8). If
			// the first delay had passed, the new tween runs with no delay; otherwise the delay
			// starts over. A change of direction starts from the old target and always waits the
			// delay.
			if (playingAnimation != null && playingAnimation.IsPlaying) {
				// If we are playing an animation trying to cancel the preview
				if (playingAnimation.Type == type) {
					startPercentage = playingAnimation.CurrentValue;
				}

				if (playingAnimation.IsStarted) {
					playDelay = playingAnimation.Type != type;
				}

				playingAnimation.Stop();
			}

			playingAnimation = type == EAnimationTypes.Positive ? positiveAnimation : negativeAnimation;

			targetPercentage = percentage;
			negativePreview.fillAmount = 0;
			positivePreview.fillAmount = 0;
			playingAnimation.StartDelay = playDelay ? interpolationDelay: 0f;
			playingAnimation.Duration = interpolationDuration;
			playingAnimation.Ease = interpolationEase;
			playingAnimation.Play(startPercentage, percentage);
		}

		private class HealthbarAnimation {
			public readonly EAnimationTypes Type;

			private readonly Image previewBar;
			private readonly Image valueBar;

			private Tweener tweener;

			public bool IsPlaying => tweener != null && tweener.IsPlaying();

			public bool IsStarted { get; private set; }

			public float CurrentValue => valueBar.fillAmount;

			public float StartDelay { get; set; }

			public float Duration { get; set; }

			public Ease Ease { get; set; }

			public HealthbarAnimation(EAnimationTypes type, Image previewBar, Image valueBar) {
				Type = type;
				this.previewBar = previewBar;
				this.valueBar = valueBar;

				StartDelay = 0;
				Duration = 1;
				Ease = Ease.Linear;
				IsStarted = false;
			}

			public void Play(float startPercentage, float targetPercentage) {
				Stop();

				valueBar.fillAmount = startPercentage;
				previewBar.fillAmount = targetPercentage;

				tweener = valueBar.DOFillAmount(targetPercentage, Duration).SetDelay(StartDelay).OnStart(OnStart);
			}

			private void OnStart() {
				IsStarted = true;
			}

			public void Stop() {
				IsStarted = false;

				if (tweener != null && tweener.IsPlaying()) {
					tweener.Kill();
					tweener = null;
				}
			}
		}
	}
}
