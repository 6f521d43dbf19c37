/*
 * Resolves a projectile that deals no damage, one target at a time. For each target the cast is
 * cloned and that target is appended to the clone, and triggers fire on that per-target copy. A
 * shield whose strongest power is at least the cast power blocks the hit. Otherwise an active
 * spell with strictly lower power is cancelled before the hit lands. In every other case the hit
 * simply fires OnNonDamageHit. The base Execute then runs once with the original cast.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.Effects.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.impl
{
    public class NonDamageProjectileSpellEffect : ASpellEffect 
    {
        public NonDamageProjectileSpellEffect() 
        {
        }
        
        public sealed override void Execute(SpellCastVO castVo)
        {
            ShieldModel shieldModel = GlobalContext.GetModel<ShieldModel>();
            var activeEffectModel = GlobalContext.GetModel<IActiveSpellEffectModel>();
            
            foreach(var targetVo in castVo.Targets)
            {
                var shield = shieldModel.GetStrongestShield(targetVo.Player);
                var targetCastVo = castVo.Clone();
                targetCastVo.Targets.Add(new SpellCastTargetVO(targetCastVo, targetVo.Player));

                // A tie goes to the shield: cast power 5 against shield power 5 is blocked.
                if (shield != null && shield.GetShieldPower() >= (int)castVo.CastPower) 
                {
                    ProcessSpellCastForBlockedSpell(targetVo.Player, castVo, targetCastVo);
                }
                else
                {
                    ActiveSpell spell = activeEffectModel.GetActiveEffect(targetVo.Player);

                    // Breaking needs strictly more power: cast 5 against an active spell of 5 is a
                    // plain hit that leaves the active spell running.
                    if (spell != null && (int)castVo.CastPower > (int)spell.SpellData.CastPower)
                    {
                        ProcessActiveSpellBreaking(targetVo.Player, targetCastVo);
                    }
                    else
                    {
                        ProcessSpellCastForTarget(targetCastVo);
                    }
                }
            }

            base.Execute(castVo);
        }

        private void ProcessSpellCastForTarget(SpellCastVO targetCastVo)
        {
            targetCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnNonDamageHit, targetCastVo);
        }

        private void ProcessActiveSpellBreaking(SuperSpellPlayer targetVo, SpellCastVO targetCastVo)
        {
            // The cancel signal goes out first, then OnSpellBroken, and only then the normal
            // non-damage hit trigger.
            GlobalContext.GetSignal<CancelActiveSpellEffectSignal>().Dispatch(new SpellBreakVO(targetVo, CancelActiveSpellReason.PROJECTILE));
            targetCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnSpellBroken, targetCastVo);
            ProcessSpellCastForTarget(targetCastVo);
        }

        private void ProcessSpellCastForBlockedSpell(SuperSpellPlayer player, SpellCastVO castVo, SpellCastVO targetCastVo)
        {
            // OnBlocked receives the original cast, not the per-target clone. The WAS_BLOCKED_ONCE
            // flag is set on the clone only.
            targetCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnBlocked, castVo);
            targetCastVo.SetSpellCastParameter(ESpellCastParameters.WAS_BLOCKED_ONCE, true);
            
            // This method is reached only when the shield is at least the cast power, so this
            // evaluates to the cast power. For example, cast 4 against shield 7 gives 4. The
            // strongest shield is looked up again here rather than passed in.
            int powerBlocked = Mathf.Min((int) castVo.CastPower, GlobalContext.GetModel<ShieldModel>().GetStrongestShield(player).GetShieldPower());
            // The damage and block values only describe the block for SpellBlockedSignal; this
            // method applies no damage itself.
            var dealDamageVo = DealDamageVO.Create(castVo.Caster, player, (ObscuredInt) castVo.CastPower, new SpellDamageSource(castVo.Card));
            var damageBlockVo = new DamageBlockVO(dealDamageVo, (int)castVo.CastPower, powerBlocked);

            GlobalContext.GetSignal<SpellBlockedSignal>().Dispatch(damageBlockVo);
        }

        /// <summary>
        /// The effect holds no state, so a fresh instance is a complete copy.
        /// </summary>
        public override ISpellEffect Clone()
        {
            return new NonDamageProjectileSpellEffect();
        }
    }
}
