/*
 * Plain holder for a user's linked platform account ids, account level and account status, with no
 * logic of its own.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.Common.Helpers;

namespace Assets._SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs
{
	public class UserAccount
	{
		public string FacebookId { get; set; }

		public string AppleId { get; set; }

		public string GoogleId { get; set; }

		public EAccountLevels AccountLevel { get; set; }

		public EAccountStatus Status { get; set; }
	}
}
