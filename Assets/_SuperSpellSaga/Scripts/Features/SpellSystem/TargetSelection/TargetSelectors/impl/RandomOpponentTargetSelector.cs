/*
 * Picks one random player other than the caster, using the caster's randomizer from the match
 * randomize model. The list afterwards holds exactly that one player.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.MatchArena.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using Collections.Filtering.impl;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class RandomOpponentTargetSelector : ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{	
			// Players are gathered through this wrapper, which carries an ExcludeFilter for the
			// caster, rather than being added to targetList directly.
			var filteredCollection = new FilteredCollection<SuperSpellPlayer>(targetList, new ExcludeFilter<SuperSpellPlayer>(castData.Caster));
			GlobalContext.GetModel<IPlayerModel>().GetPlayers(filteredCollection);
					
			var target = GlobalContext.GetModel<IMatchRandomizeModel>().GetRandomizer(castData.Caster).GetRandomFromCollection(filteredCollection);
			// Clear then Add replaces everything gathered with the single chosen player.
			targetList.Clear();
			targetList.Add(target);
		}
	}
}
