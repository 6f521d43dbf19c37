/*
 * Holds the version, user tag and match id read from a replay link. It travels via
 * LoadAndShowReplaySignal or GameLoadParameters.
 */
namespace Assets._SuperSpellSaga.Scripts.Features.Social.DeepLinking.VOs
{
	public class ReplayLink
	{
		public string Version;
		
		public string UserTag;
		
		public string MatchId;

		public ReplayLink(string version, string userTag, string matchId)
		{
			Version = version;
			UserTag = userTag;
			MatchId = matchId;
		}

		public override string ToString()
		{
			return string.Format("[Replay] Version = {0} User = {1} MatchId = {2}", Version, UserTag, MatchId);
		}
	}
}
