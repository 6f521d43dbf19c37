/*
 * Calls an overridable Tick at evenly spaced match ticks across the token's lifetime, firing
 * EffectApplied after each call. AttachTo builds a MatchTickInterval that splits the lifetime
 * remaining at attach time into tickCount parts. Detach stops the interval unless the detach is
 * only a cleanup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.MatchSystem.Entities;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Tokens.TokenEffects.impl
{
    public class TickingTokenEffect : ATokenEffect
    {
        private readonly ObscuredInt tickCount;

        private MatchTickInterval tickInterval;

        public TickingTokenEffect(ObscuredInt tickCount)
        {
            this.tickCount = tickCount;
        }

        protected override void AttachTo(Features.GridSystem.Scrolls.impl.TokenEntryAttachment token)
        {
            if (tickCount > 0)
            {
                // This is integer division: 100 remaining ticks with a tickCount of 4 gives an
                // interval of 25. A tickCount of zero or less creates no interval, so Tick never
                // runs.
                var ticksBetweenTicks = (ObscuredInt)(token.RemainingLifeTimeTicks / tickCount);
                tickInterval = new MatchTickInterval(ticksBetweenTicks);
                tickInterval.TickSignal.AddListener(OnTick);
                tickInterval.Start();
            }
        }

        protected override void Detach(bool isCleanupOnly)
        {
            if (tickInterval != null && !isCleanupOnly)
            {
                tickInterval.Stop();
            }

            base.Detach(isCleanupOnly);
        }

        private void OnTick()
        {
            // Tick runs first, so any events a subclass fires during it come before this
            // EffectApplied.
            Tick();
            FireEvent(ETokenEvents.EffectApplied);
        }

        /// <summary>
        /// Does nothing here; subclasses override it with their periodic work.
        /// </summary>
        protected virtual void Tick()
        {

        }
    }
}
