/*
 * Deals spell damage through MatchDamageService and then fires the spell's reaction triggers. The
 * damage request carries a SpellDamageSource built from the cast's card, so the blockable flag
 * travels with it. Triggers run on a clone of the cast that targets the hit player, in a fixed
 * order: OnSpellBroken first, then OnHit when damage was applied, or OnBlocked when none was and
 * the target has an active shield.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.DamageSources;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Services;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents
{
	public class DamageEffectComponent
	{
		/// <summary>
		/// Uses the cast's caster as the damage dealer.
		/// </summary>
		public DamageResult Execute(SuperSpellPlayer target, ObscuredInt damage, SpellCastVO castVo, bool doTriggerOnHit = true, bool isBlockable = true)
		{
			return Execute(castVo.Caster, target, damage, castVo, doTriggerOnHit, isBlockable);
		}

		public DamageResult Execute(SuperSpellPlayer damageDealer, SuperSpellPlayer target, ObscuredInt damage, SpellCastVO castVo, bool doTriggerOnHit = true, bool isBlockable = true)
		{
			DealDamageVO dealDamageVo = DealDamageVO.Create(damageDealer, target, damage, new SpellDamageSource(castVo.Card, isBlockable));

			MatchDamageService damageService = GlobalContext.GetService<MatchDamageService>();

			DamageResult damageResult = damageService.DealDamage(dealDamageVo);

			// Triggers receive a clone whose targets include the damaged player.
			SpellCastVO triggerCastVo = castVo.Clone(false);
			triggerCastVo.Targets.Add(new SpellCastTargetVO(triggerCastVo, target));
			if (damageResult.ActiveSpellBroken)
			{
				triggerCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnSpellBroken, triggerCastVo, damageResult);
			}

			if ((int)damageResult.AppliedDamage > 0)
			{
				if (doTriggerOnHit)
				{
					triggerCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnHit, triggerCastVo, damageResult);
				}
			} else if (isBlockable && GlobalContext.GetModel<ShieldModel>().HasActiveShield(target))
			{
				// Reached only when no damage was applied, the hit was blockable and ShieldModel
				// reports an active shield on the target.
				triggerCastVo.SpellEntity.FireTrigger(ESpellEffectTriggers.OnBlocked, triggerCastVo, damageResult);

				// The flag is written to the original castVo rather than to the trigger clone.
				castVo.SetSpellCastParameter(ESpellCastParameters.WAS_BLOCKED_ONCE, true);
			}

			return damageResult;
		}
	}
}
