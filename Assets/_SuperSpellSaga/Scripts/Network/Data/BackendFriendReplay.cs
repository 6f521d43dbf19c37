/*
 * A serializable replay entry: the two player tags, a match result string and the full match
 * record.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendFriendReplay {
		public string playerOneTag;
		public string playerTwoTag;
		public string matchResult;
		public BackendMatch match;
	}
}
