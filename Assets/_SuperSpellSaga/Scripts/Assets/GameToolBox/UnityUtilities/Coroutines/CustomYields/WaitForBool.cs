/*
 * A coroutine yield that waits until the referenced bool, read at each check through its bool
 * conversion, equals the target state.
 */
using UnityEngine;
using GameUtilities.Common.impl;

namespace Assets.GameToolBox.UnityUtilities.Coroutines.CustomYields
{
	public class WaitForBool : CustomYieldInstruction
	{
		private readonly StructReference<bool> boolReference;
		private readonly bool targetState;




		public WaitForBool(StructReference<bool> boolReference, bool targetState)
		{
			this.boolReference = boolReference;
			this.targetState = targetState;
		}



		public override bool keepWaiting
		{
			get
			{
				return (bool)boolReference != targetState;
			}
		}
	}
}
