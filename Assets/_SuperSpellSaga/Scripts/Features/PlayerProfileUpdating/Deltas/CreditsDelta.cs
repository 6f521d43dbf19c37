/*
 * Checks that Credits changed by exactly the expected amount by supplying Credits to the
 * NumberValueDelta comparison.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas
{
    public class CreditsDelta : NumberValueDelta
    {
        public CreditsDelta(float delta) : base(delta)
        {
        }

        protected override float GetValue(PlayerProfileSnapshot snapshot)
        {
            return snapshot.Credits;
        }
    }
}
