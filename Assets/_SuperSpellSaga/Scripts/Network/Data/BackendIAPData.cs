/*
 * A serializable purchase record: the store, the currency code and amount, a payload and a
 * promotion id.
 */
using System;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendIAPData {
		public string store;
		public string currencyCode;
		public float currencyAmount;
		public string payload;
		public string promotionId;
	}
}
