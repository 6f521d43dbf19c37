/*
 * Copies the sorter's layer ID and order, with the offset already added, onto the SpriteRenderer.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class SpriteRendererSortable : BaseCanvasSortable<SpriteRenderer>
	{
		protected override void UpdateSorting(SpriteRenderer component, int sortingLayerId, int sortingOrder)
		{
			component.sortingLayerID = sortingLayerId;
			component.sortingOrder = sortingOrder;
		}
	}
}
