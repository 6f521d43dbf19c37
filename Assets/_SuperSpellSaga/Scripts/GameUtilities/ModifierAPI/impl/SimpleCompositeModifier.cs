/*
 * Composite modifier backed by a plain list; it applies children in list order and exposes the
 * list through IList, so callers can add, insert or remove children directly.
 */
using System.Collections;
using System.Collections.Generic;
using GameUtilities.ModifierAPI.api;

namespace GameUtilities.ModifierAPI.impl
{
	public class SimpleCompositeModifier<T> : ACompositeModifier<T>, ICompositeModifier<T>, IList<IModifier<T>>
	{
		private readonly List<IModifier<T>> modifiers;

		public SimpleCompositeModifier(IEnumerable<IModifier<T>> modifiers) : this()
		{
			// Copies the given sequence at construction, so later changes to that sequence are not
			// seen; a null sequence makes AddRange throw.
			this.modifiers.AddRange(modifiers);
		}

		public SimpleCompositeModifier()
		{
			modifiers = new List<IModifier<T>>();
		}

		protected override IEnumerable<IModifier<T>> GetModifiers()
		{
			return modifiers;
		}

		#region impl of IList<IModifier<T>>

		public void Add(IModifier<T> modifier)
		{
			modifiers.Add(modifier);
		}

		public bool Remove(IModifier<T> modifier)
		{
			// Removes only the first matching entry and reports whether one was found.
			return modifiers.Remove(modifier);
		}

		public int IndexOf(IModifier<T> modifier)
		{
			return modifiers.IndexOf(modifier);
		}

		public void Insert(int index, IModifier<T> modifier)
		{
			// Position matters here because Modify applies children from front to back.
			modifiers.Insert(index, modifier);
		}

		public void RemoveAt(int index)
		{
			modifiers.RemoveAt(index);
		}

		public IModifier<T> this[int index]
		{
			get { return modifiers[index]; }
			set { modifiers[index] = value; }
		}

		public void Clear()
		{
			modifiers.Clear();
		}

		public bool Contains(IModifier<T> item)
		{
			return modifiers.Contains(item);
		}

		public void CopyTo(IModifier<T>[] array, int arrayIndex)
		{
			modifiers.CopyTo(array, arrayIndex);
		}

		public IEnumerator<IModifier<T>> GetEnumerator()
		{
			return modifiers.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int Count
		{
			get { return modifiers.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion
	}
}
