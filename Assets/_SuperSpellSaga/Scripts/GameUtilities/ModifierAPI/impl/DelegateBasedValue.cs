/*
 * Value whose Value property calls the supplied delegate on every read, so nothing is cached and
 * each access may return something different.
 */
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class DelegateBasedValue<T> : IValue<T>
	{
		public delegate T GetValueDelegate();

		private readonly GetValueDelegate getValueDelegate;

		public T Value
		{
			get { return getValueDelegate(); }
		}

		public DelegateBasedValue(GetValueDelegate getValueDelegate)
		{
			this.getValueDelegate = getValueDelegate;
		}
	}
}
