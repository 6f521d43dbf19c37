/*
 * Appends the player of each of the cast's current targets in their order; duplicates are kept and
 * existing list entries stay.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class ExistingTargetsTargetSelector : ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			foreach (var target in castData.Targets)
			{
				targetList.Add(target.Player);
			}
		}
	}	
}
