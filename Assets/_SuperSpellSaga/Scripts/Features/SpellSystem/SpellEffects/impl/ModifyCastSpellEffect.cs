/*
 * Passes the cast to a delegate supplied by the caller, which receives the same cast object this
 * effect got, then reports success at once so anything listening for the finish runs after the
 * action has returned.
 */
using System;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Hands the cast to the given action, which changes it in place, and finishes at once with
    /// success.
    /// </summary>
    public class ModifyCastSpellEffect : ASpellEffect
    {
        private readonly Action<SpellCastVO> modifyCast;

        public ModifyCastSpellEffect(Action<SpellCastVO> modifyCast)
        {
            this.modifyCast = modifyCast;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // The action runs synchronously before the finish signal fires; a null action would
            // throw here and success would never be reported.
            modifyCast(castVo);
            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // The clone reuses the same delegate instance, so any state the action captures is
            // shared between the original and its clones.
            return new ModifyCastSpellEffect(modifyCast);
        }
    }
}
