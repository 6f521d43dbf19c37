/*
 * Heals every target by a percentage of its missing hitpoints, capped at the heal cap scaled to
 * the cast's spell level. Targets with nothing to heal are skipped. The effect finishes with
 * success if any heal component call returned true, otherwise with failure.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Heals each target by healPercentage of its lost hitpoints (energy), at most the heal cap
    /// scaled to the spell's level. E.g. 60 of 100 HP with 50 % heals 20.
    /// </summary>
    public class HealLostEnergySpellEffect : ASpellEffect
    {
        private readonly ObscuredInt scaledHealCap;
        private readonly ObscuredInt healPercentage;

        public HealLostEnergySpellEffect(ObscuredInt scaledHealCap, ObscuredInt healPercentage)
        {
            this.scaledHealCap = scaledHealCap;
            this.healPercentage = healPercentage;
        }

        public override void Execute(SpellCastVO castVo)
        {
            // The cap is scaled once for each cast and then applies to every target.
            int healCap = SpellDefinition.GetCalculatedPower(castVo.SpellLevel, scaledHealCap);
            HealEffectComponent healComponent = new HealEffectComponent();
            bool healed = false;

            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                int lostHitpoints = target.Player.MaxHitpoints - target.Player.Hitpoints;
                // Integer division rounds down. For example, 45 lost at 50 % heals 22; 80 lost at
                // 50 % gives 40, which a cap of 25 cuts to 25.
                int healAmount = Mathf.Min(lostHitpoints * (int)healPercentage / 100, healCap);

                // A target at full hitpoints gets 0 and is not passed to the heal component. So a
                // cast whose targets are all at full hitpoints fails.
                if (healAmount > 0 && healComponent.Execute(target.Player, healAmount, castVo))
                {
                    healed = true;
                }
            }

            FinishExecution(healed ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            return new HealLostEnergySpellEffect(scaledHealCap, healPercentage);
        }
    }
}
