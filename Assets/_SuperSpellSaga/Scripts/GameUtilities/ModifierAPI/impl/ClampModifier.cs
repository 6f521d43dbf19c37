/*
 * Modifier that clamps its input into the public Minimum..Maximum range; the fields are read at
 * each call, so changing them takes effect immediately.
 */
using GameUtilities.Math;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class ClampModifier<T> : IModifier<T> where T : System.IComparable<T>
	{
		public T Minimum;
		public T Maximum;

		public ClampModifier(T minimum, T maximum)
		{
			Minimum = minimum;
			Maximum = maximum;
		}

		public T Modify(T value)
		{
			return value.Clamp(Minimum, Maximum);
		}
	}
}
