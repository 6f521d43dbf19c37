/*
 * Carries what PlayerProfileDialog needs to reopen itself: the profile, the focused tab and the
 * serialized states of its panels.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile
{
	using _SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
	using _SuperSpellSaga.Scripts.Features.Multiplayer.VOs;
	using _SuperSpellSaga.Scripts.Features.SpellSystem.EffectSystem.VOs;
	using _SuperSpellSaga.Scripts.UISystem.View.api;
	using System.Collections.Generic;

	public class PlayerProfileDialogContext : IDialogContext
	{
		public EPlayerProfileTabs Tab;

		public PublicPlayerProfile Profile;

		/// <summary>
		/// Keyed by panel index in the dialog's panel list.
		/// </summary>
		public Dictionary<int, object> SerializedTabStates = new Dictionary<int, object>();

		public PlayerProfileDialogContext(PublicPlayerProfile profile)
		{
			this.Profile = profile;
		}
	}
}
