/*
 * Turns the configured base damage into a level-scaled amount once per cast and applies it to
 * every target. It goes either through the DamageEffectComponent, which also receives
 * doTriggerOnHit, or as a plain negative hitpoint change through the
 * HitpointModificationComponent. The effect finishes synchronously with Success, also when the
 * cast has no targets.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Deals a fixed damage scaled to the spell's level, not the cast power. As damage it goes
    /// through the damage pipeline (shields, modifiers, triggers); otherwise the hitpoints are
    /// lowered directly.
    /// </summary>
    public class LeveledFixedDamageEffect : ASpellEffect
    {
        private readonly ObscuredInt damage;
        private readonly ObscuredBool doTriggerOnHit;
        private readonly ObscuredBool doHandleAsDamage;

        public LeveledFixedDamageEffect(ObscuredInt damage, ObscuredBool doTriggerOnHit, ObscuredBool doHandleAsDamage)
        {
            this.damage = damage;
            this.doTriggerOnHit = doTriggerOnHit;
            this.doHandleAsDamage = doHandleAsDamage;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // Scaled from the spell level, not from the cast power, and computed once before the
            // loop, so every target receives the same amount.
            ObscuredInt leveledDamage = SpellDefinition.GetCalculatedPower(castVo.SpellLevel, damage);

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                if (doHandleAsDamage)
                {
                    new DamageEffectComponent().Execute(target.Player, leveledDamage, castVo, doTriggerOnHit);
                }
                else
                {
                    // The component takes a signed change, so the damage is negated here;
                    // doTriggerOnHit has no effect on this path.
                    new HitpointModificationComponent().Execute(target.Player, -(int)leveledDamage, castVo);
                }
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            // A clone is configured with the same three values, so it behaves exactly like the
            // original.
            return new LeveledFixedDamageEffect(damage, doTriggerOnHit, doHandleAsDamage);
        }
    }
}
