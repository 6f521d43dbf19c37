/*
 * Generic clamp for any IComparable type; for example, 15 clamped to 0..10 gives 10.
 */
using System;

namespace GameUtilities.Math
{
	public static class MathExtensions
	{
		public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
		{
			return value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;
		}
	}
}
