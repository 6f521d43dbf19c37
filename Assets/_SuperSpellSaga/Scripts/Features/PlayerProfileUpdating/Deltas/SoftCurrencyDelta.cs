/*
 * Checks that SoftCurrency changed by exactly the expected amount; it only picks which snapshot
 * value NumberValueDelta compares.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas
{
    public class SoftCurrencyDelta : NumberValueDelta
    {
        public SoftCurrencyDelta(float delta) : base(delta)
        {
        }

        protected override float GetValue(PlayerProfileSnapshot snapshot)
        {
            return snapshot.SoftCurrency;
        }
    }
}
