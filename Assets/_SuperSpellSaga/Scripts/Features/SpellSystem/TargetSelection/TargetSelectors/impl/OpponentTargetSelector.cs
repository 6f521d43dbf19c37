/*
 * Fills targetList from the player model, then RemoveAll drops every entry equal to the caster,
 * including repeats, leaving the other players.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class OpponentTargetSelector: ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			GlobalContext.GetModel<IPlayerModel>().GetPlayers(targetList);
			targetList.RemoveAll(target => target == castData.Caster);	
		}
	}
}
