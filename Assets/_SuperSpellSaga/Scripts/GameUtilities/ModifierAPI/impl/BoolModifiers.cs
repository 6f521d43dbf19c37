/*
 * Factories for boolean modifiers that combine the incoming value with a fixed flag; And(false)
 * always yields false, and Or(true) always yields true.
 */
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public static class BoolModifiers
	{
		public static IModifier<bool> And(bool modifier)
		{
			return new DelegatedModifier<bool>(value => value && modifier);
		}
		public static IModifier<bool> Or(bool modifier)
		{
			return new DelegatedModifier<bool>(value => value || modifier);
		}
	}
}
