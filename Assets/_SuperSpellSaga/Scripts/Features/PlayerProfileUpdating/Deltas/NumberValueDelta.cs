/*
 * Base for checks that one numeric profile value moved by an expected amount between two
 * snapshots; subclasses only choose the value.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas
{
    public abstract class NumberValueDelta : IPlayerProfileDelta
    {
        private readonly float delta;

        protected NumberValueDelta(float delta)
        {
            this.delta = delta;
        }

        public bool Validate(PlayerProfileSnapshot previousProfile, PlayerProfileSnapshot newProfile)
        {
            // Exact float equality: previous 100, new 150 and delta 50 passes; any other
            // difference fails.
            return (GetValue(newProfile) - GetValue(previousProfile)) == delta;
        }
        protected abstract float GetValue(PlayerProfileSnapshot snapshot);
    }
}
