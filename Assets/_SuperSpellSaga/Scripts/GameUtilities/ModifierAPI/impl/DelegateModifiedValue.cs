/*
 * Decorator that reads the source's value and passes it through a transform delegate on every
 * access; the extension methods build their chains from it.
 */
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class DelegateModifiedValue<T> : AIValueDecorator<T>
	{
		public delegate T GetValueDelegate(T value);

		private readonly GetValueDelegate getValueDelegate;

		public DelegateModifiedValue(IValue<T> source, GetValueDelegate getValueDelegate) : base(source)
		{
			this.getValueDelegate = getValueDelegate;
		}

		protected override T GetValue()
		{
			return getValueDelegate(source.Value);
		}
	}
}
