using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Hits each target without damage: fires the spell's OnNonDamageHit trigger once per target,
    /// on a copy of the cast that holds only that target, and finishes with success.
    /// </summary>
    public class NonDamageSpellEffect : ASpellEffect
    {
        public override void Execute(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                SpellCastVO targetCastVo = castVo.Clone();
                targetCastVo.Targets.Add(new SpellCastTargetVO(targetCastVo, target.Player));
                targetCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnNonDamageHit, targetCastVo);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            return new NonDamageSpellEffect();
        }
    }
}
