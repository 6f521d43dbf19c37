/*
 * Appends the caster to targetList without removing entries already there, so a caller's list can
 * end up holding the caster twice.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class CasterTargetSelector: ISpellTargetSelector
	{
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			targetList.Add(castData.Caster);
		}
	}
}
