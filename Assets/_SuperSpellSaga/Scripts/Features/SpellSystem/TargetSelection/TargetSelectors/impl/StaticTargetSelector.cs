/*
 * Appends the player fixed at construction, whatever the cast data holds; existing entries are
 * left in place.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class StaticTargetSelector : ISpellTargetSelector
	{
		private readonly SuperSpellPlayer player;

		public StaticTargetSelector(SuperSpellPlayer player)
		{
			this.player = player;
		}

		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			targetList.Add(player);
		}
	}	
}
