/*
 * Changes a player's hitpoints directly by a signed delta. Only a negative delta dispatches
 * PlayerCheckKilledSignal, so a kill check follows every loss but not a gain.
 */
using Assets._SuperSpellSaga.Scripts.Features.PlayerSystem.Signals;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using CodeStage.AntiCheat.ObscuredTypes;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectComponents
{
	public class HitpointModificationComponent
	{
		public void Execute(SuperSpellPlayer target, ObscuredInt hitpointDelta, SpellCastVO castVo)
		{
			target.AdjustHitpoints(hitpointDelta);

			if ((int)hitpointDelta < 0)
			{
				GlobalContext.GetSignal<PlayerCheckKilledSignal>().Dispatch(target);
			}
		}
	}
}
