/*
 * Accepts a grid entry only when its attachment's modifier map holds a modifier of type T.
 */
using Collections.Filtering.api;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
	public class ModifierGridEntryFilter<T> : IFilter<IGridEntry> where T : IGridEntryModifier
	{
		public bool Accepts(IGridEntry data)
		{
			return data.Attachment.ModifierMap.HasModifier<T>();
		}
	}
}
