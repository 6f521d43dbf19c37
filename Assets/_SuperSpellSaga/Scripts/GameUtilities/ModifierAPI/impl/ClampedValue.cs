/*
 * Value decorator that clamps the source's current value on each read; with Minimum 0, Maximum 100
 * and a source of 130, it reports 100.
 */
using System;
using GameUtilities.Math;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class ClampedValue<T> : AIValueDecorator<T> where T : IComparable<T>
	{
		public T Minimum;
		public T Maximum;

		public ClampedValue(IValue<T> source, T minimum, T maximum) : base(source)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		protected override T GetValue()
		{
			return source.Value.Clamp(Minimum, Maximum);
		}
	}
}
