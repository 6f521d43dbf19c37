/*
 * A grid entry filter that accepts an entry only when its attachment reports every listed meta
 * information value. A null or empty list accepts all entries.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Definitions;
using Collections.Filtering.api;


namespace Assets._SuperSpellSaga.Scripts.Features.GridSystem.Scrolls.Helpers
{
	public class MetaInformationGridEntryFilter : IFilter<IGridEntry>
	{
		//--------------------------------------------------------------------------
		// Fields
		//--------------------------------------------------------------------------

		private readonly List<EEffectMetaInformation> requiredMetaInformation;

		//--------------------------------------------------------------------------
		// Public Methods
		//--------------------------------------------------------------------------

		// Constructor

		public MetaInformationGridEntryFilter(List<EEffectMetaInformation> requiredMetaInformation)
		{
			this.requiredMetaInformation = requiredMetaInformation;
		}

		public bool Accepts(IGridEntry data)
		{
			if (requiredMetaInformation != null)
			{
				foreach (EEffectMetaInformation meta in requiredMetaInformation)
				{
					// The first missing value rejects the entry; for example, with required [A, B]
					// and an attachment that has only A, the check on B returns false.
					if (!data.Attachment.HasMetaInformation(meta))
						return false;
				}
			}

			return true;
		}
	}
}
