/*
 * A serializable spell sharing state made of two cooldowns and the received income.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendSpellSharingData {
		
		public int requestCooldown;
		public int sharingResetCooldown;
		public int receivedIncome;
		
	}
}
