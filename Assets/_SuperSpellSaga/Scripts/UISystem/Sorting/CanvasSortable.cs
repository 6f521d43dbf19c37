/*
 * Applies the sorter's values to a Canvas by turning on overrideSorting and setting the layer,
 * converted from ID to name, and the order. The values are cached so OnCanvasHierarchyChanged can
 * apply them again. Before the first update no component is cached, so that message does nothing.
 */
using System;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasSortable : BaseCanvasSortable<Canvas>
	{
		[NonSerialized] private Canvas component;
		[NonSerialized] private string sortingLayer;
		[NonSerialized] private int sortingOrder;

		protected override void UpdateSorting(Canvas component, int sortingLayerId, int sortingOrder)
		{
			this.component = component;
			this.sortingLayer = SortingLayer.IDToName(sortingLayerId);
			this.sortingOrder = sortingOrder;

			ApplySorting();
		}

		private void OnCanvasHierarchyChanged()
		{
			if (component)
			{
				ApplySorting();
			}
		}

		private void ApplySorting()
		{
			component.overrideSorting = true;
			component.sortingLayerName = sortingLayer;
			component.sortingOrder = sortingOrder;
		}
	}
}
