/*
 * Passes only players that are not marked as killed.
 */
using Collections.Filtering.api;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers.Filters
{
    public class PlayerAliveFilter : IFilter<SuperSpellPlayer>
    {
        public bool Accepts(SuperSpellPlayer data)
        {
            return !data.IsKilled;
        }
    }
}
