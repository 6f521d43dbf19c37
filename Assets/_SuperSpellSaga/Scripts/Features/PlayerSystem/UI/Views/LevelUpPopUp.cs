using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.UI.Views {
	public class LevelUpPopUp : MonoBehaviour {
		
		[SerializeField] private Animator animator;

		public void Show() {
			Hide();
			animator.SetTrigger(AnimatorParameters.ShowTrigger);
		}

		public void Hide() {
			// Jumps straight to the hidden state so that Show can replay from the start even
			// mid-animation.
			animator.Play(AnimatorParameters.HiddenState);

			// Make sure that we're definitely at the real start state of our animations
			animator.Update(Mathf.Epsilon);
		}

		private static class AnimatorParameters {
			public static readonly int ShowTrigger = Animator.StringToHash("Show");
			public static readonly int HiddenState = Animator.StringToHash("Hidden");
		}
	}
}
