/*
 * A coroutine yield that waits until the animator is initialized and the given layer's current
 * state has the target short-name hash.
 */
using UnityEngine;

namespace Assets.GameToolBox.UnityUtilities.Animation.AnimationEvents
{
	public class WaitForAnimationStateEnter : CustomYieldInstruction
	{
		private readonly int targetStateNameHash;
		private readonly Animator animator;
		private readonly int layer;



		public WaitForAnimationStateEnter(Animator animator, string stateName, int layer = 0) : this(animator, Animator.StringToHash(stateName), layer)
		{
		}

		public WaitForAnimationStateEnter(Animator animator, int targetStateNameHash, int layer = 0)
		{
			this.animator = animator;
			this.targetStateNameHash = targetStateNameHash;
			this.layer = layer;
		}



		public override bool keepWaiting
		{
			get
			{
				if(!this.animator.isInitialized)
				{
					return true;
				}

				// shortNameHash leaves out the layer prefix, so the string constructor needs the
				// bare state name.
				return this.animator.GetCurrentAnimatorStateInfo(layer).shortNameHash != this.targetStateNameHash;
			}
		}
	}
}
