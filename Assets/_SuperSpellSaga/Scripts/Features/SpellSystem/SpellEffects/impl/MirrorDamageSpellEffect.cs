using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Entities;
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
    /// Sends the damage of the hit that triggered this effect (its trigger data) back to the cast's
    /// targets, times the multiplier and at most damageCap (a negative cap: no cap). Without a hit
    /// to mirror the effect fails.
    /// </summary>
    public class MirrorDamageSpellEffect : ASpellEffect
    {
        /// <summary>
        /// Who counts as the dealer of the mirrored damage: the caster of the mirror, or the
        /// player who dealt the original hit.
        /// </summary>
        public enum DealerTypes
        {
            Caster = 0,
            OriginalDealer = 1
        }

        private readonly ObscuredInt multiplier;
        private readonly ObscuredInt damageCap;

        public bool IsBlockable { get; set; }

        public DealerTypes DamageDealer { get; set; }

        public MirrorDamageSpellEffect(ObscuredInt multiplier, ObscuredInt damageCap)
        {
            this.multiplier = multiplier;
            this.damageCap = damageCap;
        }

        public override void Execute(SpellCastVO castVo)
        {
            DamageResult hit = castVo.GetSpellCastParameter<DamageResult>(ESpellCastParameters.TRIGGER_DATA, null);

            if (hit == null || hit.AppliedDamage <= 0)
            {
                FinishExecution(DefaultSpellEffectResult.Failure);
                return;
            }

            int damage = hit.AppliedDamage * multiplier;
            if (damageCap >= 0)
            {
                damage = Mathf.Min(damage, damageCap);
            }

            SuperSpellPlayer dealer = DamageDealer == DealerTypes.OriginalDealer && hit.DamageDealer != null
                ? hit.DamageDealer
                : castVo.Caster;

            DamageEffectComponent damageComponent = new DamageEffectComponent();
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                damageComponent.Execute(dealer, target.Player, damage, castVo, true, IsBlockable);
            }

            FinishExecution(DefaultSpellEffectResult.Success);
        }

        public override ISpellEffect Clone()
        {
            return new MirrorDamageSpellEffect(multiplier, damageCap) { IsBlockable = IsBlockable, DamageDealer = DamageDealer };
        }
    }
}
