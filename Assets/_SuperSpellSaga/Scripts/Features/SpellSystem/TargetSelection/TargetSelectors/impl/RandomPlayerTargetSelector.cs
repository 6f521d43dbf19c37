/*
 * Picks one random player, the caster included, using the caster's randomizer. It then replaces
 * the list's contents with that pick.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class RandomPlayerTargetSelector : ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			GlobalContext.GetModel<IPlayerModel>().GetPlayers(targetList);
			
			// The pick must be taken before Clear; clearing first would leave GetRandom an empty
			// list to choose from.
			var target = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(castData.Caster).GetRandom(targetList);
			targetList.Clear();
			targetList.Add(target);
		}
	}
}
