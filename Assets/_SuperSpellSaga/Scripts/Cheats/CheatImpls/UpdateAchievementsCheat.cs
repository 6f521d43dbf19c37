/*
 * Backend cheat that sends one increasePlayerStat request per stat in the user's public profile.
 * Every request carries the same counter and collected-reward values given at construction. The
 * supplied name becomes the cheat's Name.
 */
using Assets._SuperSpellSaga.Scripts.Features.LocalPlayer.Models;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile;
using GameUtilities.Communication.Registries.impl;

namespace Assets._SuperSpellSaga.Scripts.Cheats.CheatImpls
{
	public class UpdateAchievementsCheat : BackendCheat
	{
		private readonly string name;
		private readonly int counter;
		private readonly int collectedRewards;

		public UpdateAchievementsCheat(string name, int counter, int collectedRewards)
		{
			this.name = name;
			this.counter = counter;
			this.collectedRewards = collectedRewards;
		}

		public override string Name => name;

		public override void Execute()
		{
			var user = GlobalContext.GetModel<IGameState>().User;
			var stats = user.PublicProfile.Stats;
			foreach (var stat in stats)
			{
				SendCheatRequest("increasePlayerStat", stat.Type.ToString(), counter, collectedRewards);
			}
		}
	}
}
