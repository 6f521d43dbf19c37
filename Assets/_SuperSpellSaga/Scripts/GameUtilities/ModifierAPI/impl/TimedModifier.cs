/*
 * Wraps a modifier so that it applies only until its lifetime runs out, measured from construction
 * with the local clock; after that, input passes through unchanged.
 */
using System;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class TimedModifier<T> : IModifier<T>
	{
		private readonly DateTime endTimestamp;
		private readonly IModifier<T> modifier;
		private bool isActive;

		public TimedModifier(IModifier<T> modifier, TimeSpan lifeTime)
		{
			this.modifier = modifier;
			endTimestamp = DateTime.Now.Add(lifeTime);
			isActive = true;

			CheckExpiration();
		}

		public T Modify(T value)
		{
			return CheckExpiration() ? modifier.Modify(value) : value;
		}

		private bool CheckExpiration()
		{
			// Once inactive, the modifier never becomes active again.
			if (isActive && DateTime.Now > endTimestamp)
			{
				isActive = false;
			}

			return isActive;
		}
	}
}
