/*
 * Composite modifier keyed by TKey, so each owner can replace or drop its own child.
 */
using System.Collections.Generic;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class KeyedCompositeModifier<TKey, TValue> : ACompositeModifier<TValue>
	{
		private readonly IDictionary<TKey, IModifier<TValue>> entries;

		public KeyedCompositeModifier()
		{
			entries = new Dictionary<TKey, IModifier<TValue>>();
		}

		public void Set(TKey key, IModifier<TValue> modifier)
		{
			// Replaces any modifier already stored under the key.
			entries[key] = modifier;
		}

		public void Remove(TKey key)
		{
			entries.Remove(key);
		}

		protected override IEnumerable<IModifier<TValue>> GetModifiers()
		{
			// Dictionary order is unspecified, so the order in which children are applied is not
			// guaranteed.
			return entries.Values;
		}
	}
}
