using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Damage that grows with the caster's remaining energy: the target's power times the share of
    /// hitpoints the caster still has, rounded down (power 40 at 50 of 100 HP deals 20).
    /// </summary>
    public class SpecialDamageEnergyBasedEffect : DamageSpellEffect
    {
        protected override ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            SpellCastVO castVo = target.CastData;
            int maxHitpoints = castVo.Caster.MaxHitpoints;

            return maxHitpoints > 0 ? target.Power * (int)castVo.Caster.Hitpoints / maxHitpoints : 0;
        }

        public override ISpellEffect Clone()
        {
            return new SpecialDamageEnergyBasedEffect();
        }
    }
}
