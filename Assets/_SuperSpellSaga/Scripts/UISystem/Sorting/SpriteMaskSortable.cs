/*
 * Makes the SpriteMask act on a custom range on the sorter's layer. The back is the given order
 * and the front is that order plus frontSortingOrderOffset, so order 7 with the default offset
 * gives 7 to 17.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(SpriteMask))]
	public class SpriteMaskSortable : BaseCanvasSortable<SpriteMask>
	{
		//STATE
		[SerializeField] private int frontSortingOrderOffset = 10;

		protected override void UpdateSorting(SpriteMask component, int sortingLayerId, int sortingOrder)
		{
			component.isCustomRangeActive = true;
			component.frontSortingLayerID = sortingLayerId;
			component.backSortingLayerID = sortingLayerId;
			component.frontSortingOrder = sortingOrder + frontSortingOrderOffset;
			component.backSortingOrder = sortingOrder;
		}
	}
}
