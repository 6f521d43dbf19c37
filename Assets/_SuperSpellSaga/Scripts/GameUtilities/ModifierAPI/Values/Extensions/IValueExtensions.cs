/*
 * Builds lazily evaluated value wrappers: each method returns a new IValue that reads the source
 * on every access and passes the result through a comparison delegate.
 */
using GameUtilities.Math;
using GameUtilities.ModifierAPI.api;
using GameUtilities.ModifierAPI.impl;

namespace GameUtilities.ModifierAPI.Values.Extensions
{
	public static class IValueExtensions
	{
		public static IValue<T> Clamp<T>(this IValue<T> source, T minimum, T maximum) where T : System.IComparable<T>
		{
			// The bounds are captured at call time; with a source of 15 and bounds 0..10, each
			// read yields 10, and later changes to the source are still seen.
			return new DelegateModifiedValue<T>(source, value => value.Clamp(minimum, maximum));
		}

		public static IValue<T> Max<T>(this IValue<T> source, T maximum) where T : System.IComparable<T>
		{
			return new DelegateModifiedValue<T>(source, value => value.CompareTo(maximum) < 0 ? maximum : value);
		}

		public static IValue<T> Min<T>(this IValue<T> source, T minimum) where T : System.IComparable<T>
		{
			return new DelegateModifiedValue<T>(source, value => value.CompareTo(minimum) > 0 ? minimum : value);
		}
	}
}
