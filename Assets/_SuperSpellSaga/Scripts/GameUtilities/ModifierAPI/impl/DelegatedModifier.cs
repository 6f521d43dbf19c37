/*
 * Adapts a single delegate into an IModifier, so that modifiers can be built from lambdas, as
 * BoolModifiers does.
 */
using System;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class DelegatedModifier<T> : IModifier<T>
	{
		public delegate T ModifierDelegate(T value);

		private readonly ModifierDelegate modifierDelegate;

		public DelegatedModifier(ModifierDelegate modifierDelegate)
		{
			// Checked up front so that Modify can call the delegate without a null test.
			if (modifierDelegate == null)
			{
				throw new ArgumentException("The modifier delegate can not be null!", "modifierDelegate");
			}

			this.modifierDelegate = modifierDelegate;
		}

		public T Modify(T value)
		{
			return modifierDelegate(value);
		}
	}
}
