/*
 * A serializable record that pairs a string key with an integer amount.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {

	[Serializable]
	public class BackendKeyAmountPair {
		
		public string key;
		public int amount;
		
	}
}
