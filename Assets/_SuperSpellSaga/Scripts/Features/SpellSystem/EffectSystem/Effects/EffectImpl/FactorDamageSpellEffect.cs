/*
 * A damage effect whose per-target damage is that target's power times a fixed factor. For
 * example, power 5 with factor 3 deals 15.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl
{
    /// <summary>
    /// Deals each target its power times the factor as damage.
    /// </summary>
    public class FactorDamageSpellEffect : DamageSpellEffect
    {
        private readonly ObscuredInt damageFactor;

        public FactorDamageSpellEffect(ObscuredInt damageFactor)
        {
            this.damageFactor = damageFactor;
        }

        protected override ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            return target.Power * damageFactor;
        }

        /// <summary>
        /// Only the factor is copied, so the clone deals the same damage as this effect.
        /// </summary>
        public override ISpellEffect Clone()
        {
            return new FactorDamageSpellEffect(damageFactor);
        }
    }
}
