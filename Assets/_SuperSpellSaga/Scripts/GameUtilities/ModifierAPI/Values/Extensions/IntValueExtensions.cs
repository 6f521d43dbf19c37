/*
 * Integer arithmetic on IValue<int> chains: each method wraps the source in a new
 * DelegateModifiedValue, so the result is recomputed from the source whenever its Value is read.
 */
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;

namespace GameUtilities.ModifierAPI.Values.Extensions
{
	public static class IntValueExtensions
	{
		public static IValue<int> Add(this IValue<int> source, IValue<int> other)
		{
			// other.Value is read on every access rather than once here, so changes in either
			// operand show up in the result.
			return new DelegateModifiedValue<int>(source, value => value + other.Value);
		}
		public static IValue<int> AddConstant(this IValue<int> source, int constant)
		{
			return new DelegateModifiedValue<int>(source, value => value + constant);
		}

		public static IValue<int> Substract(this IValue<int> source, IValue<int> other)
		{
			return new DelegateModifiedValue<int>(source, value => value - other.Value);
		}
		public static IValue<int> SubstractConstant(this IValue<int> source, int constant)
		{
			return new DelegateModifiedValue<int>(source, value => value - constant);
		}

		public static IValue<int> Multiply(this IValue<int> source, IValue<int> other)
		{
			return new DelegateModifiedValue<int>(source, value => value * other.Value);
		}
		public static IValue<int> MultiplyConstant(this IValue<int> source, int constant)
		{
			return new DelegateModifiedValue<int>(source, value => value * constant);
		}

		public static IValue<int> Divide(this IValue<int> source, IValue<int> other)
		{
			// A zero divisor yields 0 instead of throwing; otherwise integer division truncates
			// toward zero, so 7 / 2 gives 3 and -7 / 2 gives -3.
			return new DelegateModifiedValue<int>(source, value => other.Value != 0 ? value / other.Value : 0);
		}
		public static IValue<int> DivideConstant(this IValue<int> source, int constant)
		{
			// Same zero guard as Divide, checked against the captured constant on each read.
			return new DelegateModifiedValue<int>(source, value => constant != 0 ? value / constant : 0);
		}
	}
}
