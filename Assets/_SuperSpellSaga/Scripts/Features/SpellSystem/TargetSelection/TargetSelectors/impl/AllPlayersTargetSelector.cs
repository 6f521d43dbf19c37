/*
 * Hands targetList to the player model's GetPlayers, so the targets are whatever that call places
 * in the list; the cast data is not read.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class AllPlayersTargetSelector : ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			GlobalContext.GetModel<IPlayerModel>().GetPlayers(targetList);
		}
	}
}
