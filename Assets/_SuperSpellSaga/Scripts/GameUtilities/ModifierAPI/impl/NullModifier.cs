/*
 * Identity modifier that returns its input untouched and serves as a no-op placeholder.
 */
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class NullModifier<T> : IModifier<T>
	{
		public T Modify(T value)
		{
			return value;
		}
	}
}
