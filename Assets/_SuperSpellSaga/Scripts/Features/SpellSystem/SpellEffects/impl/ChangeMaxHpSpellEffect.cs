/*
 * Changes each target's maximum hitpoints by a level-scaled static amount plus a share of the cast
 * power. The amount can optionally be capped to the part of the cast power that exceeds the
 * target's missing hitpoints. The cap is worked out per target, and targets whose final amount is
 * zero are skipped.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Spell effect that changes the players increase his max hp value
    /// </summary>
    public class ChangeMaxHpSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt leveledStaticModifier;
        private readonly ObscuredInt spellpowerDivisor;
        private readonly ObscuredBool limitToOverhealing;

        public ChangeMaxHpSpellEffect(ObscuredInt leveledStatusModifier,
                                      ObscuredInt spellpowerDivisor,
                                      ObscuredBool limitToOverhealing)
        {
            this.spellpowerDivisor = spellpowerDivisor;
            this.limitToOverhealing = limitToOverhealing;

            leveledStaticModifier = leveledStatusModifier;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // Static part, scaled by the cast's spell level through
            // SpellDefinition.GetCalculatedPower.
            ObscuredInt leveledStaticValue = SpellDefinition.GetCalculatedPower(castVo.SpellLevel, leveledStaticModifier);

            // Integer division of the cast power; a divisor of zero or below turns this part off
            // and avoids dividing by zero. Example: cast power 25 and divisor 10 give 2.
            ObscuredInt spellpowerValue = (ObscuredInt) (spellpowerDivisor > 0 ? (int) castVo.CastPower / (int) spellpowerDivisor : 0);

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                ObscuredInt resultingModifier = (ObscuredInt) (leveledStaticValue + spellpowerValue);

                if (limitToOverhealing)
                {
                    // Overheal is the cast power beyond the target's missing hitpoints, never
                    // negative. Example: cast power 25, max 100, current 90 gives 25 - 10 = 15; at
                    // current 70 it gives 0.
                    ObscuredInt overhealAmount = (ObscuredInt) Mathf.Max(castVo.CastPower - (target.Player.MaxHitpoints - target.Player.Hitpoints), 0);

                    // With a modifier of 5, a cap of 15 leaves 5, while a cap of 0 drops it to 0
                    // and the target is skipped below.
                    resultingModifier = (ObscuredInt) Mathf.Min(resultingModifier, overhealAmount);
                }

                // Zero changes are not sent to the player.
                if (resultingModifier != 0)
                {
                    target.Player.ChangeMaxHp(resultingModifier);
                }
            }

            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new ChangeMaxHpSpellEffect(leveledStaticModifier, spellpowerDivisor, limitToOverhealing);
        }
    }
}
