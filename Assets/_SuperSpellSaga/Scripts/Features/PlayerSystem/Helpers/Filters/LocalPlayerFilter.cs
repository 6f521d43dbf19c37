/*
 * Accepts players by their local flag, according to the chosen mode.
 */
using Collections.Filtering.api;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers.Filters
{
    public class LocalPlayerFilter : IFilter<SuperSpellPlayer>
    {
        /// <summary>
        /// The initializer is always overwritten by the constructor argument.
        /// </summary>
        public EFilters Filter = EFilters.All;

        public LocalPlayerFilter(EFilters filter)
        {
            Filter = filter;
        }

        public bool Accepts(SuperSpellPlayer data)
        {
            switch (Filter)
            {
                case EFilters.OnlyLocal:
                    return data.IsLocalPlayer;
                case EFilters.OnlyNonLocal:
                    return !data.IsLocalPlayer;
            }
            // All, or any value outside the two local modes, accepts every player.
            return true;
        }

        public enum EFilters
        {
            OnlyLocal,
            OnlyNonLocal,
            All
        }
    }
}
