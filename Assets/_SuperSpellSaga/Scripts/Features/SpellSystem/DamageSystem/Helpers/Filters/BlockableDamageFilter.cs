/*
 * Accepts a damage request only when its source reports itself blockable, so cheat damage and
 * non-blockable spell damage are rejected.
 */
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers.Filters
{
	public class BlockableDamageFilter : IFilter<DealDamageVO>
	{
		public bool Accepts(DealDamageVO data)
		{
			return data.Source.IsBlockable;
		}
	}
}
