/*
 * Applies a heal after passing it through IHealEffectModifierModel; a negative modified amount
 * turns the heal into damage.
 */
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Common.Models.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.SpellEffects.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents
{
	public class HealEffectComponent
	{
		/// <summary>
		/// Returns true if the healing/damaging was successful (not healing if full hp, not damaging if dead).
		/// </summary>
		public bool Execute(SuperSpellPlayer target, ObscuredInt healAmount, SpellCastVO castVo)
		{
			IHealEffectModifierModel healModifierModel = GlobalContext.GetModel<IHealEffectModifierModel>();
			ObscuredInt modifiedHeal = healModifierModel.GetModifier(target, castVo.Spell, healAmount);

			// Zero or positive heals apply only below max hitpoints; at full health nothing
			// happens and false is returned.
			if (modifiedHeal >= 0)
			{
				if (target.Hitpoints < target.MaxHitpoints)
				{
					target.Heal(modifiedHeal);
					return true;
				}
			} else if (modifiedHeal < 0 && !target.IsKilled)
			{
				// A modified heal of -5 deals 5 damage through DamageEffectComponent with OnHit
				// triggers on and isBlockable false, so the OnBlocked shield branch there is never
				// taken.
				DamageResult result = new DamageEffectComponent().Execute(target, -(int)modifiedHeal, castVo, true, false);
				GlobalContext.GetSignal<HealDamagedPlayerSignal>().Dispatch(result);
				return true;
			}
			return false;
		}
	}
}
