/*
 * Builds the outgoing share request for a clan invite and handles the matching incoming link. Both
 * sides use the Parameters constants, so the names written into a shared link are the ones read
 * back. An incoming link schedules a JoinClanMenuAction, with the same behaviour at start and at
 * runtime.
 */
using Assets._SuperSpellSaga.Scripts.Features.Clans.Entities;
using Assets._SuperSpellSaga.Scripts.Features.Localization.Entities;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.MenuActions;
using Assets._SuperSpellSaga.Scripts.Features.MetaLoop.Main;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public class JoinClanQueryHandler : QueryHandler
	{
		private static readonly IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(JoinClanQueryHandler));

		/// <summary>
		/// Shared by CreateRequest and HandleAtRuntime. Changing a value here changes the link
		/// format on both sides at once.
		/// </summary>
		public static class Parameters
		{
			public const string ClanTag = "tag";
			public const string Token = "token";
		}

		public static ShareRequest CreateRequest(Clan clan)
		{
			var request = new ShareRequest();
			request.RequestKey = ShareKeys.JoinClan;
			request.Subject = new LocalizedText("share_clanInvite_subject");
			// The clan name is passed as a format argument to the localized invite text.
			request.Message = new LocalizedText("share_clanInvite_text", clan.Name);

			request.SetParameter(Parameters.ClanTag, clan.Tag);
			request.SetParameter(Parameters.Token, clan.Token);
			return request;
		}
		
		/// <summary>
		/// No ValidateParameters check happens here, so a missing tag or token reaches
		/// JoinClanMenuAction as null.
		/// </summary>
		public override void HandleAtRuntime(Query query)
		{
			string clanTag = query.GetParameter(Parameters.ClanTag);
			string token = query.GetParameter(Parameters.Token);

			LOGGER.LogInfo("JoinClan, tag: {0}", clanTag);

			MenuActionService menuActionService = GlobalContext.GetService<MenuActionService>();
			menuActionService.ScheduleAction(new JoinClanMenuAction(clanTag, token));
		}

		public override void HandleAtStart(Query query, GameLoadParameters parameters)
		{
			HandleAtRuntime(query);
		}
	}
}
