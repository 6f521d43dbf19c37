/*
 * Builds a share request that carries a player's tag, and handles the matching link. Both entry
 * points go through Handle, which schedules a profile menu action opening on the PlayerStats tab.
 * The player name appears only in the localized message, not in the link parameters, so the
 * receiver identifies the player by tag alone.
 */
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.PlayerProfile.Helpers;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public class PlayerProfileQueryHandler : QueryHandler
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(SpellDeckQueryHandler));

		public static class Parameters
		{
			public const string Tag = "tag";
		}

		public static ShareRequest CreateRequest(string playerName, string playerTag)
		{
			var request = new ShareRequest();
			request.RequestKey = ShareKeys.SharePlayerProfile;
			request.Subject = new LocalizedText("share_playerProfile_subject");
			request.Message = new LocalizedText("share_playerProfile_text", playerName);

			// Only the tag becomes a link parameter. The name is used just for the share text.
			request.SetParameter(Parameters.Tag, playerTag);
			return request;
		}

		public override void HandleAtRuntime(Query query)
		{
			Handle(query);
		}
		
		public override void HandleAtStart(Query query, GameLoadParameters parameters)
		{
			Handle(query);
		}
		
		/// <summary>
		/// The tag is not validated, so an absent parameter schedules the profile action with a
		/// null tag.
		/// </summary>
		private void Handle(Query query)
		{
			string tag = query.GetParameter(Parameters.Tag);
			
			LOGGER.LogInfo("Player Profile Menu action scheduled.");
			MenuActionService menuActionService = GlobalContext.GetService<MenuActionService>();
			menuActionService.ScheduleAction(new ShowPlayerProfileMenuAction(tag, EPlayerProfileTabs.PlayerStats));
		}
	}
}
