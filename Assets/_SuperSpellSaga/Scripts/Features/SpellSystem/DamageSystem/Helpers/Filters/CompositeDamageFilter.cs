/*
 * Combines filters with a logical AND. Accepts checks them in order, stops at the first rejection,
 * and accepts when every filter passes, including when no filters were given.
 */
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Helpers.Filters
{
	public class CompositeDamageFilter : IFilter<DealDamageVO>
	{
		private readonly IFilter<DealDamageVO>[] filter;

		/// <summary>
		/// params lets callers list filters inline; the array is stored as given.
		/// </summary>
		public CompositeDamageFilter(params IFilter<DealDamageVO>[] filter)
		{
			this.filter = filter;
		}

		public bool Accepts(DealDamageVO data)
		{
			foreach (IFilter<DealDamageVO> damageFilter in filter)
			{
				if (!damageFilter.Accepts(data))
				{
					return false;
				}
			}
			return true;
		}
	}
}
