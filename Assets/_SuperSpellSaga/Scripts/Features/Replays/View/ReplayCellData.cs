/*
 * Data for one replay list cell: the match and a player tag.
 */
using Assets._SuperSpellSaga.Scripts.Features.Multiplayer.VOs;

namespace Assets._SuperSpellSaga.Scripts.Features.Replays.View
{
	public class ReplayCellData
	{
		public MatchData Match { get; set; }
		public string PlayerTag;
	}
}
