/*
 * Checks that HardCurrency changed by exactly the expected amount; it only tells NumberValueDelta
 * which snapshot value to compare.
 */
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main.Tabs;

namespace Assets._SuperSpellSaga.Scripts.Features.PlayerProfileUpdating.Deltas
{
    public class HardCurrencyDelta : NumberValueDelta
    {
        public HardCurrencyDelta(float delta) : base(delta)
        {
        }

        protected override float GetValue(PlayerProfileSnapshot snapshot)
        {
            return snapshot.HardCurrency;
        }
    }
}
