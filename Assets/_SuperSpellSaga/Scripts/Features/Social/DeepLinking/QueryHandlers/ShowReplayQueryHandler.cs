/*
 * Turns a replay deep link into a ReplayLink. At runtime it dispatches LoadAndShowReplaySignal
 * immediately. At game start it stores the link in GameLoadParameters.ReplayLink instead, so
 * loading can pick it up. Invalid links are logged and produce no action on either path.
 */
using Assets._SuperSpellSaga.Scripts.Features.Social.Signals;
using Assets._SuperSpellSaga.Scripts.LoadingScreen.GameLoading;
using GameUtilities.Communication.Registries.impl;
using Galbezo.Scripts.Logger;
using Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.QueryHandlers
{
	public class ShowReplayQueryHandler : QueryHandler
	{
		static IGalbezoLogger LOGGER = LogManager.GetLogger(typeof(ShowReplayQueryHandler));
		
		public override void HandleAtRuntime(Query query)
		{
			LOGGER.LogInfo("OnShareReplay with query " + query);
			
			ReplayLink replayLink = CreateReplayLink(query);
			
			if (replayLink != null)
			{
				var loadAndShowReplaySignal = GlobalContext.GetSignal<LoadAndShowReplaySignal>();
				loadAndShowReplaySignal.Dispatch(replayLink);
			}
		}

		public override void HandleAtStart(Query query, GameLoadParameters parameters)
		{
			LOGGER.LogInfo("OnShareReplay at game start with query " + query);

			ReplayLink replayLink = CreateReplayLink(query);
			
			if (replayLink != null)
			{
				// An invalid link leaves any existing ReplayLink in the load parameters untouched.
				parameters.ReplayLink = replayLink;
			}
		}

		/// <summary>
		/// Returns null unless version, tag and match are all non-empty. The "match" parameter
		/// becomes MatchId.
		/// </summary>
		private ReplayLink CreateReplayLink(Query query)
		{
			string version = query.GetParameter("version");
			string tag = query.GetParameter("tag");
			string matchId = query.GetParameter("match");

			if (ValidateParameters(version, tag, matchId))
			{
				LOGGER.LogInfo("OnShareReplay, version: {0}, tag: {1}, match: {2}", version, tag, matchId);

				return new ReplayLink(version, tag, matchId);
			}

			LOGGER.LogInfo("Showing replay failed: version: {0}, tag: {1}, match: {2}", version, tag, matchId);

			return null;
		}
	}
}
