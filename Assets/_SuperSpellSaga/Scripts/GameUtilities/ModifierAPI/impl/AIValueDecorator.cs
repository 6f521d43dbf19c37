using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	/// <summary>
	/// Base for values that wrap a source value and derive their own value from it on every read.
	/// </summary>
	public abstract class AIValueDecorator<T> : IValue<T>
	{
		protected readonly IValue<T> source;

		protected AIValueDecorator(IValue<T> source)
		{
			this.source = source;
		}

		public T Value
		{
			get { return GetValue(); }
		}

		protected abstract T GetValue();
	}
}
