/*
 * Caps how many entries another selector may return. The inner selector runs first, then any
 * entries past maxAmount are cut from the end of the list.
 */
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors.EntrySelectors.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.Tutorial;

namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.GridEntrySelectors
{
    public class MaximalAmountGridEntrySelectorDecorator : IGridEntrySelector
	{
		private readonly IGridEntrySelector selector;
		private readonly ObscuredInt maxAmount;

		public MaximalAmountGridEntrySelectorDecorator(IGridEntrySelector selector, ObscuredInt maxAmount)
		{
			this.selector = selector;
			this.maxAmount = maxAmount;
		}

		public void SelectEntries(IGameGrid grid, GridCoordinates sourceCoordinate, List<IGridEntry> result)
		{
			selector.SelectEntries(grid, sourceCoordinate, result);

			if(result.Count > maxAmount)
			{
				// Example: 7 entries with maxAmount 4 gives exceedingAmount 3, and RemoveRange(4,
				// 3) keeps the first four. The count covers the whole list, including entries
				// present before the call.
				var exceedingAmount = result.Count - maxAmount;

				result.RemoveRange(result.Count - exceedingAmount, exceedingAmount);
			}
		}
	}
}
