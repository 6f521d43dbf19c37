/*
 * A serializable friend list made of two parallel lists, friends and their scores. Enumerating it
 * yields each friend paired with the score at the same index.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendFriendList : IEnumerable<KeyValuePair<BackendFriend, BackendPlayerScore>>, IEnumerable {
		public List<BackendFriend> friendList;
		public List<BackendPlayerScore> scoreList;

		IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		
		/// <summary>
		/// This is an iterator, so nothing runs until the first MoveNext. It walks friendList by
		/// index and reads scoreList[i] at each step. A scoreList shorter than friendList throws
		/// ArgumentOutOfRangeException partway through.
		/// </summary>
		public IEnumerator<KeyValuePair<BackendFriend, BackendPlayerScore>> GetEnumerator() {
			for (int i = 0; i < friendList.Count; i++) {
				yield return new KeyValuePair<BackendFriend, BackendPlayerScore>(friendList[i], scoreList[i]);
			}
		}
	}
}
