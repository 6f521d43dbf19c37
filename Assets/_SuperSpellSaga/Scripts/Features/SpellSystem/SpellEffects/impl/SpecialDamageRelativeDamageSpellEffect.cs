/*
 * Overrides Execute to deal each target the amount GetDamage computes from that target's current
 * hitpoints, forwarding doTriggerOnHit. It finishes with Success once every target is handled.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.EffectImpl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Deals a percentage of each target's current hitpoints (rounded down), e.g. 25 % of 80 HP
    /// is 20. On-hit triggers fire only when doTriggerOnHit is set.
    /// </summary>
    public class SpecialDamageRelativeDamageSpellEffect : DamageSpellEffect
    {
        private readonly ObscuredInt percentage;
        private readonly ObscuredBool doTriggerOnHit;

        public SpecialDamageRelativeDamageSpellEffect(ObscuredInt percentage, ObscuredBool doTriggerOnHit)
        {
            this.percentage = percentage;
            this.doTriggerOnHit = doTriggerOnHit;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // One component instance is reused for all targets.
            DamageEffectComponent damageComponent = new DamageEffectComponent();
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // GetDamage runs per target right before its hit, so each amount depends on that
                // target's hitpoints at that moment.
                damageComponent.Execute(target.Player, GetDamage(target), castVo, doTriggerOnHit);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        protected override ObscuredInt GetDamage(SpellCastTargetVO target)
        {
            // Integer arithmetic, multiplying first: 30 % of 55 hitpoints is 1650 / 100 = 16;
            // below 100 / percentage hitpoints the result is 0.
            return (int)target.Player.Hitpoints * (int)percentage / 100;
        }

        public override ISpellEffect Clone()
        {
            return new SpecialDamageRelativeDamageSpellEffect(percentage, doTriggerOnHit);
        }
    }
}
