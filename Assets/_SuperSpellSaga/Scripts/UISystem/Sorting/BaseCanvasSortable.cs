/*
 * Base for components whose render order comes from a CanvasSorter above them. The sorter calls
 * UpdateSorting with a layer ID and an order. The target component is cached on first use, and
 * sortingOffset is added before the subclass applies the values, so order 5 with offset 2 becomes
 * 7. Start and parent changes only mark the nearest CanvasSorter dirty, which defers the real
 * update to its LateUpdate.
 */
using System;
using Packages.Syrarel.Runtime.Attributes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[DisallowMultipleComponent]
	public abstract class BaseCanvasSortable<T> : MonoBehaviour, ICanvasSortable
		where T : Component
	{
		[SerializeField] private int sortingOffset;

		[NonSerialized] private T component;

		protected abstract void UpdateSorting(T component, int sortingLayerId, int sortingOrder);

		private void Start()
		{
			ForceSortingUpdate();
		}

		public void UpdateSorting(int sortingLayerId, int sortingOrder)
		{
			if (component == null)
			{
				component = GetComponent<T>();
			}

			UpdateSorting(component, sortingLayerId, sortingOrder + sortingOffset);
		}

		[ExposeToEditor("Update Sorting", true, true, null)]
		public void ForceSortingUpdate()
		{
			var sortingParent = GetComponentInParent<CanvasSorter>();
			if (sortingParent != null)
			{
				sortingParent.MarkSortingAsDirty();
			}
		}

		private void OnTransformParentChanged()
		{
			ForceSortingUpdate();
		}
	}
}
