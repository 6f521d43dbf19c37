/*
 * Shared single selector that takes players from the player model, then strips out everyone the
 * cast already targets, leaving the players not yet targeted. List.Remove drops only the first
 * matching occurrence, so a player present twice in the list remains once.
 */
using System.Collections.Generic;
using Assets._SuperSpellSaga.Scripts.Features.Common.api;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.VOs;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.TargetSelection.TargetSelectors.impl
{
	public class InvertingTargetSelector : ISpellTargetSelector
	{	
		/// <summary>
		/// Created once in the static constructor; the private constructor means this property is
		/// the only way to reach an instance.
		/// </summary>
		public static InvertingTargetSelector Instance => _instance;
		private static InvertingTargetSelector _instance;

		static InvertingTargetSelector()
		{
			_instance = new InvertingTargetSelector();
		}

		private InvertingTargetSelector() { }
		
		public void SelectTargets(SpellCastVO castData, List<SuperSpellPlayer> targetList)
		{
			GlobalContext.GetModel<IPlayerModel>().GetPlayers(targetList);

			foreach (var existingTarget in castData.Targets)
			{
				targetList.Remove(existingTarget.Player);
			}
		}
	}
}
