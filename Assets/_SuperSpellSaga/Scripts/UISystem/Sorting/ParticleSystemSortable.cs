/*
 * Copies the sorter's layer ID and order, with the offset already added, onto the
 * ParticleSystemRenderer.
 */
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.UISystem.Sorting
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystemSortable : BaseCanvasSortable<ParticleSystemRenderer>
	{
		protected override void UpdateSorting(ParticleSystemRenderer component, int sortingLayerId, int sortingOrder)
		{
			component.sortingLayerID = sortingLayerId;
			component.sortingOrder = sortingOrder;
		}
	}
}
