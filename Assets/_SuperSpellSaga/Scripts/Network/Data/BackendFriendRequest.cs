/*
 * A serializable friend request that names the target user by tag and by token.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendFriendRequest {
		public string targetUserTag;
		public string targetUserToken;
	}
}
