using System.Collections.Generic;
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers.Filters
{
	/// <summary>
	/// Determines whether the damage source type is contained in the specified list.
	/// </summary>
	public class SourceTypeDamageFilter : IFilter<DealDamageVO>
	{
		private readonly HashSet<EDamageSourceTypes> allowedSourceTypes;

		public SourceTypeDamageFilter(IEnumerable<EDamageSourceTypes> allowedSourceTypes)
		{
			this.allowedSourceTypes = new HashSet<EDamageSourceTypes>(allowedSourceTypes);
		}

		public bool Accepts(DealDamageVO data)
		{
			return allowedSourceTypes.Contains(data.Source.SourceType);
		}
	}
}
