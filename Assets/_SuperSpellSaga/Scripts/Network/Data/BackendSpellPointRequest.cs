/*
 * A serializable spell point request: hero and slot ids, the points requested and received, the
 * time left and a long creation date.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendSpellPointRequest {

		public int heroId;
		public int spellSlotId;
		public int requestedSpellPoints;
		public int receivedSpellPoints;
		public int timeLeft;
		public long creationDate;
	}
}
