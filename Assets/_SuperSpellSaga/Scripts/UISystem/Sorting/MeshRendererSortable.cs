/*
 * Copies the sorter's layer ID and order, with the offset already added, onto the MeshRenderer.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(MeshRenderer))]
	public class MeshRendererSortable : BaseCanvasSortable<MeshRenderer>
	{
		protected override void UpdateSorting(MeshRenderer component, int sortingLayerId, int sortingOrder)
		{
			component.sortingLayerID = sortingLayerId;
			component.sortingOrder = sortingOrder;
		}
	}
}
