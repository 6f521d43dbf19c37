/*
 * Resolves one hit on a player. Unless the target is already killed, it runs the target's damage
 * modifiers over the request, records the result, may cancel the target's active spell, logs the
 * hit, then subtracts hitpoints and announces it. DealDamage drives this flow, and the private
 * helpers compute the capped received amount, the spell-break check and the final hitpoint change.
 * Modifiers come from the injected model, while storage, signals, logging and the active-spell
 * lookup go through GlobalContext.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.ActiveSpells.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.MatchLogging.LogEvents;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities;
using Assets.GameToolBox.GameUtilities.Pooling.impl;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;
using GameUtilities.Communication.Services.api;
using UnityEngine;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services
{
    public class MatchDamageService : IService
    {
        private readonly MatchDamageModel model;

        public MatchDamageService(MatchDamageModel model)
        {
            this.model = model;
        }

        public DamageResult DealDamage(DealDamageVO vo)
        {
            var damageResult = new DamageResult();
            damageResult.SourceDamage = vo.Damage;
            damageResult.Target = vo.Target;
            damageResult.DamageDealer = vo.DamageDealer;

            if (!vo.Target.IsKilled)
            {
                // The modifiers are copied into a pooled list, so changes to the model's own
                // collection during ModifyDamage cannot affect this loop. The list goes back to
                // the pool right after the loop.
                var modifiers = ListPool<IDamageModifier>.Get();
                modifiers.AddRange(model.GetModifiers(vo.Target));
                foreach (var modifier in modifiers)
                {
                    // Modifiers change vo in place, so vo.Damage read below is the modified
                    // amount, while SourceDamage keeps the value from before the modifiers.
                    modifier.ModifyDamage(vo);
                }
                
                ListPool<IDamageModifier>.Pool(modifiers);

                damageResult.AppliedDamage = vo.Damage;
                // Received damage is capped at the target's current hitpoints: 30 applied against
                // 12 hitpoints gives 12, and zero or negative damage gives 0.
                damageResult.ReceivedDamage = CalculateReceivedDamage((int) damageResult.AppliedDamage, vo.Target, vo.DamageDealer);
                // The break test uses SourceDamage, the amount before modifiers, and needs damage
                // strictly above cast power: 20 against a cast power of 20 does not break the
                // spell.
                damageResult.ActiveSpellBroken = IsActiveSpellBroken(vo.Target, (int) damageResult.SourceDamage, vo.Source);
                damageResult.Source = vo.Source;

                // Only hits with positive applied damage are stored.
                if ((int) damageResult.AppliedDamage > 0)
                {
                    GlobalContext.GetModel<IMatchDamageModel>().StoreDamageResult(damageResult);
                }

                if (damageResult.ActiveSpellBroken)
                {
                    GlobalContext.GetSignal<CancelActiveSpellEffectSignal>().Dispatch(new SpellBreakVO(damageResult.Target, CancelActiveSpellReason.PROJECTILE, damageResult));
                }

                GlobalContext.GetService<MatchLogger>().Log(new DamageEvent(damageResult, vo.Source.SourceType), damageResult.Target);
                // Hitpoints are changed only after storage, spell cancel and logging, so those
                // steps still see the target's hitpoints from before the hit.
                ApplyDamage(damageResult);
            }

            // For an already-killed target, only source damage, target and dealer are set on the
            // result.
            return damageResult;
        }

        private int CalculateReceivedDamage(int damage, SuperSpellPlayer target, SuperSpellPlayer caster)
        {
            if (!target.IsKilled && damage > 0)
            {
                return Mathf.Min(damage, (int) target.Hitpoints);
            }

            return 0;
        }

        private bool IsActiveSpellBroken(SuperSpellPlayer target, int damage, IDamageSource source)
        {
            if (source.CanCancelActiveSpell)
            {
                var effect = GlobalContext.GetModel<IActiveSpellEffectModel>().GetActiveEffect(target);
                return effect != null && damage > (int) effect.SpellData.CastPower;
            }

            return false;
        }

        private void ApplyDamage(DamageResult result)
        {
            if (!result.Target.IsKilled && (int) result.AppliedDamage > 0)
            {
                result.Target.AdjustHitpoints(-(int) result.ReceivedDamage);
                GlobalContext.GetSignal<PlayerReceivedDamageSignal>().Dispatch(result);
                // The killed check is sent after the damage signal and after hitpoints have been
                // lowered.
                GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(result.Target);
            }
        }
    }
}
