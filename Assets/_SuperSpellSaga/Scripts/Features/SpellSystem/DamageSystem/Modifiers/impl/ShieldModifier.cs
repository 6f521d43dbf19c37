/*
 * Damage modifier that subtracts a shield value from damage and reports each block through
 * SpellBlockedSignal. With no Filter all damage is affected; otherwise only requests the filter
 * accepts.
 */
using System;
using Collections.Filtering.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Entities.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.DamageSystem.Modifiers.impl
{
	public class ShieldModifier : IDamageModifier
	{
		private readonly Func<SuperSpellPlayer, int> shieldPowerGetter;

		public IFilter<DealDamageVO> Filter;

		public ShieldModifier(Func<SuperSpellPlayer, int> shieldPowerGetter)
		{
			this.shieldPowerGetter = shieldPowerGetter;
		}
		
		public void ModifyDamage(DealDamageVO damageVo)
		{
			if (Filter == null || Filter.Accepts(damageVo))
			{
				// The shield strength is read for the target at call time through the injected
				// getter.
				int shieldAmount = shieldPowerGetter.Invoke(damageVo.Target);
				int oldDamage = (int) damageVo.Damage;
				// Blocks at most the incoming damage: 10 damage against shield 4 blocks 4 and
				// leaves 6, and 3 damage against shield 4 blocks 3 and leaves 0.
				int blocked = Math.Min((int) damageVo.Damage, shieldAmount);

				damageVo.Damage -= blocked;

				DamageBlockVO damageBlockVo = new DamageBlockVO(damageVo, oldDamage, blocked);

				// Dispatched whenever the filter accepts, even if nothing was blocked.
				GlobalContext.GetSignal<SpellBlockedSignal>().Dispatch(damageBlockVo);
			}
		}
	}
}
