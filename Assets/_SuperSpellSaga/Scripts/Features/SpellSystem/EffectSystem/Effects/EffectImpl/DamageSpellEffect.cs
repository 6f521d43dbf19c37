using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl
{
    /// <summary>
    /// Deals each target of the cast its power as damage, from the caster, and finishes with
    /// success.
    /// </summary>
    public class DamageSpellEffect : ASpellEffect
    {
        public override void Execute(SpellCastVO castVo)
        {
            DamageEffectComponent damageComponent = new DamageEffectComponent();
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                damageComponent.Execute(target.Player, GetDamage(target), castVo);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        /// <summary>
        /// The damage for one target; here the target's power.
        /// </summary>
        protected virtual ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            return target.Power;
        }

        public override ISpellEffect Clone()
        {
            return new DamageSpellEffect();
        }
    }
}
