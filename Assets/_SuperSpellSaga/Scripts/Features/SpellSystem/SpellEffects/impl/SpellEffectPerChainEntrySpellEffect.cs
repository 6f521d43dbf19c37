/*
 * Repeats a wrapped effect a number of times set by the cast's chain length times a fixed
 * per-entry count. Each Execute builds a new RepeatedSpellEffect for this work and passes its
 * finish result on as this effect's own.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Runs the wrapped effect executionPerEntry times for every entry of the cast's chain,
    /// intervalTicks apart (a chain of 3 with 2 per entry runs it 6 times). Finishes when every
    /// run has finished.
    /// </summary>
    public class SpellEffectPerChainEntrySpellEffect : ASpellEffect
    {
        private readonly ObscuredInt executionPerEntry;
        private readonly ObscuredInt intervalTicks;
        private readonly ISpellEffect effect;

        public SpellEffectPerChainEntrySpellEffect(ObscuredInt executionPerEntry, ObscuredInt intervalTicks, ISpellEffect effect)
        {
            this.executionPerEntry = executionPerEntry;
            this.intervalTicks = intervalTicks;
            this.effect = effect;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // The product is computed on plain ints: with SpellLength 4 and executionPerEntry 2
            // the repeat count is 8, and a zero on either side gives 0.
            ObscuredInt repeatCount = (int)castVo.SpellLength * (int)executionPerEntry;
            // Each call builds its own repeater, but every repeater built by this instance wraps
            // the same effect object.
            RepeatedSpellEffect repeated = new RepeatedSpellEffect(effect, repeatCount, intervalTicks, null);
            // The listener is added before Execute, so a repeater that finishes synchronously
            // still reaches FinishExecution.
            repeated.ExecutionFinishedSignal.AddListenerOnce(FinishExecution);
            repeated.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            // Unlike Execute, Clone calls the wrapped effect directly, so effect must be non-null
            // here.
            return new SpellEffectPerChainEntrySpellEffect(executionPerEntry, intervalTicks, effect.Clone());
        }
    }
}
