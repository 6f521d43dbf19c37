/*
 * A serializable match record: id, version, a long timeSince, both players, the type, the result
 * and the replay, each as a string.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendMatch {
		
		public string id;
		public string version;
		public long timeSince;
		
		public BackendMatchPlayer playerOne;
		public BackendMatchPlayer playerTwo;
		public string matchType;
		public string matchResult;
        public string replay;
    }
}
