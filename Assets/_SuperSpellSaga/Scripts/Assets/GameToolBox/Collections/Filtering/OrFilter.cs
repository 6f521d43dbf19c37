/*
 * Accepts an item as soon as any child filter accepts it, and rejects it when none does or there
 * are no child filters.
 */
using Collections.Filtering.impl;

namespace Assets.GameToolBox.Collections.Filtering
{
	public class OrFilter<T> : CompositeFilter<T>
	{
		public override bool Accepts(T data)
		{
			foreach(var filter in this.filters)
			{
				if (filter.Accepts(data))
					return true;
			}

			return false;
		}
	}
}
