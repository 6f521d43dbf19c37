/*
 * Moves the local user to the first stage of the last area and broadcasts the change through
 * UserUpdatedSignal. The change is made only to the in-memory user model.
 */
using GameUtilities.Communication.Registries.impl;
using Assets._SuperSpellSaga.Scripts.Features.Common.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Signals;
using Assets._SuperSpellSaga.Scripts.Features.MatchConfiguration.Services;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.CampaignProgress.Models;
using Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
using Assets._SuperSpellSaga.Scripts.Meta.Definitions;
using Assets._SuperSpellSaga.Scripts.UISystem.Common.CampaignRoad;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class UnlockWorldCheat : ICheat
	{
		public string Name => "Unlock world temp.";

		public void Execute()
		{
			User user = GlobalContext.GetModel<IGameState>().User;
			AreaDefinition area = GlobalContext.GetModel<GameDatabaseModel>().Database.FirstArea;
			while (area.NextArea != null) area = area.NextArea;
			user.AreaDefinitionId.Value = (int)area.Id;
			user.StageDefinitionId.Value = (int)area.Stages[0].Id;
			GlobalContext.GetSignal<UserUpdatedSignal>().Dispatch(user);
		}
	}
}
