/*
 * A coroutine yield that waits for the animator to initialize, then waits as long as the given
 * layer's current state has the target short-name hash.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents
{
	public class WaitForAnimationStateLeave : CustomYieldInstruction
	{
		private readonly int targetStateNameHash;
		private readonly Animator animator;
		private readonly int layer;



		public WaitForAnimationStateLeave(Animator animator, string stateName, int layer = 0) : this(animator, Animator.StringToHash(stateName), layer)
		{
		}

		public WaitForAnimationStateLeave(Animator animator, int targetStateNameHash, int layer = 0)
		{
			this.animator = animator;
			this.targetStateNameHash = targetStateNameHash;
			this.layer = layer;
		}



		public override bool keepWaiting
		{
			get
			{
				if (!this.animator.isInitialized)
				{
					return true;
				}

				// If the animator isn't in the target state at the first check after
				// initialization, the wait ends at once.
				return this.animator.GetCurrentAnimatorStateInfo(layer).shortNameHash == this.targetStateNameHash;
			}
		}
	}
}
