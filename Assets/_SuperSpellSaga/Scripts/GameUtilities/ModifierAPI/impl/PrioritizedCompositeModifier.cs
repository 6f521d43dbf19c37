/*
 * Composite modifier that keeps its children sorted by descending priority and applies them in
 * that order, highest first.
 */
using System;
using System.Collections.Generic;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class PrioritizedCompositeModifier<T> : ACompositeModifier<T>
	{
		private readonly IList<ModifierEntry> modifiers;

		public PrioritizedCompositeModifier()
		{
			modifiers = new List<ModifierEntry>();
		}

		public void Add(IModifier<T> modifier, int priority)
		{
			var modifierEntry = new ModifierEntry(modifier, priority);

			// Inserts before the first entry with a lower priority, so equal priorities keep their
			// insertion order; with priorities [5, 3], adding 4 lands at index 1, and adding 3
			// lands after the existing 3.
			for (var index = 0; index < modifiers.Count; index++)
			{
				if (priority > modifiers[index].Priority)
				{
					modifiers.Insert(index, modifierEntry);
					return;
				}
			}

			modifiers.Add(modifierEntry);
		}

		public void Remove(IModifier<T> modifier)
		{
			// Only the first matching entry is removed; a modifier added twice needs two calls,
			// and an unknown modifier is ignored.
			for (var index = 0; index < modifiers.Count; index++)
			{
				var entry = modifiers[index];

				if (!Equals(modifier, entry.Modifier))
				{
					continue;
				}

				modifiers.RemoveAt(index);
				return;
			}
		}

		protected override IEnumerable<IModifier<T>> GetModifiers()
		{
			foreach (var entry in modifiers)
			{
				yield return entry.Modifier;
			}
		}

		private class ModifierEntry : IComparable<ModifierEntry>
		{
			public readonly IModifier<T> Modifier;
			public readonly int Priority;

			public ModifierEntry(IModifier<T> modifier, int priority)
			{
				Modifier = modifier;
				Priority = priority;
			}

			public int CompareTo(ModifierEntry other)
			{
				return Priority.CompareTo(other.Priority);
			}
		}
	}
}
