using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl.SpellEffectResults;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Heals each target by the damage applied in the hit that triggered this effect (the trigger
    /// data of an OnDamageTaken/OnHit trigger), at most maxHeal when maxHeal is not -1. Without a
    /// damage to refer to, nothing is healed and the effect fails.
    /// </summary>
    public class HealLastDamageTakenSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt maxHeal;

        public HealLastDamageTakenSpellEffect(ObscuredInt maxHeal)
        {
            this.maxHeal = maxHeal;
        }

        public override void Execute(SpellCastVO castVo)
        {
            DamageResult damage = castVo.GetSpellCastParameter<DamageResult>(ESpellCastParameters.TRIGGER_DATA, null);
            bool healed = false;

            if (damage != null && damage.AppliedDamage > 0)
            {
                int healAmount = damage.AppliedDamage;
                if (maxHeal > -1)
                {
                    healAmount = Mathf.Min(healAmount, maxHeal);
                }

                HealEffectComponent healComponent = new HealEffectComponent();
                foreach (SpellCastTargetVO target in castVo.Targets)
                {
                    if (healComponent.Execute(target.Player, healAmount, castVo))
                    {
                        healed = true;
                    }
                }
            }

            FinishExecution(healed ? DefaultSpellEffectResult.Success : DefaultSpellEffectResult.Failure);
        }

        public override ISpellEffect Clone()
        {
            return new HealLastDamageTakenSpellEffect(maxHeal);
        }
    }
}
