/*
 * Scales the damage in a damage VO by a factor, rounds to an integer and clamps at zero; a factor
 * of 1.5 turns 8 into 12, and a negative factor gives 0.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers.DamageModifiers
{
    public class PercentualDamageModifier : IDamageModifier
    {
        private readonly ObscuredFloat modifier;

        public PercentualDamageModifier(ObscuredFloat modifier)
        {
            this.modifier = modifier;
        }

        public void ModifyDamage(DealDamageVO damageVo)
        {
            damageVo.Damage = Mathf.Max(0, Mathf.RoundToInt(damageVo.Damage * modifier));
        }
    }
}
