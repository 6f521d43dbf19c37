/*
 * Does nothing and finishes at once with failure, so whatever waits on its result takes the
 * failure path.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Does nothing and finishes at once with failure.
    /// </summary>
    public class FailedSpellEffect : ASpellEffect
    {
        public override void Execute(SpellCastVO castVo)
        {
            FinishExecution(DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            // It holds no state, so a new instance works as a clone.
            return new FailedSpellEffect();
        }
    }
}
