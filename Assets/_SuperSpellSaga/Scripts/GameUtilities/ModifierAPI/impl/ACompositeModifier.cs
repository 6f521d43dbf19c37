/*
 * Base for modifiers that chain child modifiers supplied by subclasses, with each child receiving
 * the previous child's output.
 */
using System.Collections.Generic;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public abstract class ACompositeModifier<T> : IModifier<T>
	{
		protected abstract IEnumerable<IModifier<T>> GetModifiers();

		public T Modify(T value)
		{
			// With no children, the input comes back unchanged.
			foreach (var modifier in GetModifiers())
			{
				value = modifier.Modify(value);
			}

			return value;
		}
	}
}
