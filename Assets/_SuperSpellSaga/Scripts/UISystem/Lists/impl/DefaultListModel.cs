/*
 * Holds an ordered list and raises ModelModifiedEvent after each change, with the kind of change
 * and the affected index. All additions and removals go through Add or RemoveAt, so there is one
 * event per element and a listener such as ListController can keep a parallel list aligned by
 * index. Each event fires after the list has changed, so handlers read the new state. Sorting
 * reorders elements without raising any event.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.UISystem.Lists.api;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Lists.impl
{
	public class DefaultListModel<T> : IListModel<T>
	{
		//PUBLIC

		public event ModelModifiedDelegate ModelModifiedEvent;

		public int ElementCount
		{
			get => elements.Count;
		}

		public DefaultListModel()
		{
			elements = new List<T>();
		}

		public void SetElements(List<T> newElements)
		{
			// Clear removes one element at a time, so listeners get an ElementRemoved for each old
			// element. On null input the model simply ends up empty.
			Clear();
			if (newElements == null)
			{
				return;
			}

			//Can't use assignment here!
			//We need to trigger the modified event for all elements,
			//so we can't directly override the list entries with this one.
			elements.Clear();
			elements.AddRange(newElements);

			// Adds are reported in ascending index order: three new elements give ElementAdded at
			// 0, 1 and 2.
			for (var index = 0; index < elements.Count; index++)
			{
				var evt = new ListModelEvent(EListModelEvents.ElementAdded, index);
				DispatchEvent(evt);
			}
		}

		public T GetElement(int index)
		{
			// An out-of-range index yields default(T) instead of throwing.
			if (!IsValidIndex(index))
			{
				return default;
			}

			return elements[index];
		}

		public void GetElements(IList<T> container)
		{
			container.Clear();

			foreach (var element in elements)
			{
				container.Add(element);
			}
		}

		public void Add(T element)
		{
			var index = elements.Count;

			elements.Add(element);

			var evt = new ListModelEvent(EListModelEvents.ElementAdded, index);
			DispatchEvent(evt);
		}

		/// <summary>
		/// The parameter shadows the field, so the loop walks the argument while Add appends each
		/// item with its own event.
		/// </summary>
		public void AddAll(IEnumerable<T> elements)
		{
			foreach (var element in elements)
			{
				Add(element);
			}
		}

		public bool RemoveAt(int index)
		{
			if (IsValidIndex(index))
			{
				elements.RemoveAt(index);

				var evt = new ListModelEvent(EListModelEvents.ElementRemoved, index);
				DispatchEvent(evt);

				return true;
			}

			return false;
		}

		public bool Remove(T element)
		{
			// IndexOf gives -1 for an absent element, which RemoveAt rejects, so the method
			// returns false and raises no event.
			var index = elements.IndexOf(element);
			var result = RemoveAt(index);

			return result;
		}

		public void Clear()
		{
			// Always removing index 0 makes every event report index 0. For example, three
			// elements yield three removals at 0, and a listener that removes at the reported
			// index stays aligned.
			while (elements.Count > 0)
			{
				RemoveAt(0);
			}
		}

		public void UpdateElement(T element)
		{
			var index = elements.IndexOf(element);

			UpdateElementAt(index);
		}

		public void UpdateElementAt(int index)
		{
			if (IsValidIndex(index))
			{
				var evt = new ListModelEvent(EListModelEvents.ElementModified, index);
				DispatchEvent(evt);
			}
		}

		public void UpdateAllElements()
		{
			for (var i = 0; i < elements.Count; i++)
			{
				UpdateElementAt(i);
			}
		}

		public void Sort(System.Comparison<T> comparison)
		{
			elements.Sort(comparison);
		}

		public void Sort(IComparer<T> comparer)
		{
			elements.Sort(comparer);
		}

		//PRIVATE

		private readonly List<T> elements;

		private bool IsValidIndex(int index)
		{
			return (index >= 0 && index < elements.Count);
		}

		private void DispatchEvent(ListModelEvent evt)
		{
			ModelModifiedEvent?.Invoke(evt);
		}
	}
}
