/*
 * A grid entry filter that accepts an entry only when its attachment's mana type Id matches one of
 * the allowed mana definitions. With a null or empty allowed list, every entry is accepted.
 */
using System.Collections.Generic;
using Collections.Filtering.api;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
	public class ManaTypeGridEntryFilter : IFilter<IGridEntry>
	{
		private readonly IList<ManaDefinition> allowedManaTypes;

		//--------------------------------------------------------------------------
		// Public Methods
		//--------------------------------------------------------------------------

		// Constructor

		public ManaTypeGridEntryFilter(ManaDefinition allowedManaType)
		{
			// A null argument leaves the list null, which Accepts treats as no restriction.
			if (allowedManaType != null)
			{
				allowedManaTypes = new[] { allowedManaType };
			}
			else
			{
				allowedManaTypes = null;
			}
		}

		public ManaTypeGridEntryFilter(IList<ManaDefinition> allowedManaTypes)
		{
			this.allowedManaTypes = allowedManaTypes;
		}

		public bool Accepts(IGridEntry data)
		{
			if (allowedManaTypes != null && allowedManaTypes.Count > 0)
			{
				foreach (ManaDefinition manaType in allowedManaTypes)
				{
					// Matching is by Id, not by reference, so two definition objects with equal
					// Ids count as the same mana type.
					if (data.Attachment.ManaType.Id == manaType.Id)
						return true;
				}

				return false;
			}

			return true;
		}
	}
}
