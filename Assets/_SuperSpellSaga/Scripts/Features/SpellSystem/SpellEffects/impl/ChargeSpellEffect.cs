/*
 * Adds a fixed amount of XP to every target, optionally capped so it never exceeds what the target
 * still needs for its next level-up.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    /// <summary>
    /// Charges the spells bar
    /// </summary>
    public class ChargeSpellEffect : ASpellEffect
    {
        private readonly ObscuredInt chargeAmount;
        private readonly ObscuredBool doCapToLevelUp;

        public ChargeSpellEffect(ObscuredInt chargeAmount, ObscuredBool doCapToLevelUp)
        {
            this.chargeAmount = chargeAmount;
            this.doCapToLevelUp = doCapToLevelUp;
        }

        public override void Execute(SpellCastVO castVo)
        {
            foreach (SpellCastTargetVO target in castVo.Targets)
            {
                // Reset for each target so one target's cap does not lower the amount for the
                // next.
                ObscuredInt val = chargeAmount;

                if (doCapToLevelUp)
                {
                    // Example: chargeAmount 50 with 20 XP remaining gives 20; with 80 remaining,
                    // the full 50 is granted.
                    val = (ObscuredInt) Mathf.Min(val, target.Player.GetRemainingRequiredXpForLevelUp());
                }

                target.Player.EarnXp(val);
            }
            
            base.Execute(castVo);
        }

        public override ISpellEffect Clone()
        {
            return new ChargeSpellEffect(chargeAmount, doCapToLevelUp);
        }
    }
}
