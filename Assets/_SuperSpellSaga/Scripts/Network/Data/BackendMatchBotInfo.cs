/*
 * A serializable description of a bot opponent: its name, hero and skin ids, hero level, area and
 * hero elo.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendMatchBotInfo {
		
		public string playerName;
		public int heroDefinitionId;
		public int skinDefinitionId;
		public int heroLevel;
		public int areaDefinitionId;
		public int heroElo;

	}
}
