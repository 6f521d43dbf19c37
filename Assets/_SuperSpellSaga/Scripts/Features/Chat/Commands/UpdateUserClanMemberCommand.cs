/*
 * Copies the local user's score onto the player's own entry from ClanService, and does nothing
 * when the player has no clan member entry.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Services;
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using GameUtilities.Communication.Commands.api;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Features.Chat.Commands
{
	public class UpdateUserClanMemberCommand : ICommand
	{
		public void Execute()
		{
			var clanService = GlobalContext.GetService<ClanService>();
			var player = clanService.GetPlayerClanMember();
			if (player == null)
				return;
			var user = GlobalContext.GetModel<IGameState>().User;
			player.Score.Update(user.Score);
		}
	}
}
