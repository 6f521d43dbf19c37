using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Revenge: deals the hitpoints the caster has lost so far (max minus current), at most
    /// damageCap when the cap is above 0.
    /// </summary>
    public class SpecialDamageRevengeEffect : DamageSpellEffect
    {
        private readonly ObscuredInt damageCap;

        public SpecialDamageRevengeEffect(ObscuredInt damageCap)
        {
            this.damageCap = damageCap;
        }

        protected override ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            SpellCastVO castVo = target.CastData;
            int lostHitpoints = Mathf.Max(castVo.Caster.MaxHitpoints - castVo.Caster.Hitpoints, 0);

            return damageCap > 0 ? Mathf.Min(lostHitpoints, damageCap) : lostHitpoints;
        }

        public override ISpellEffect Clone()
        {
            return new SpecialDamageRevengeEffect(damageCap);
        }
    }
}
