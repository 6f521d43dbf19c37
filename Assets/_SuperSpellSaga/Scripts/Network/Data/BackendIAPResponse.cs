/*
 * A serializable purchase response: a test-payment flag and the list of results, one per product.
 */
using System;
using System.Collections.Generic;

namespace Assets._SuperSpellSaga.Scripts.Network.Data {
	[Serializable]
	public class BackendIAPResponse {

		public bool isTestPayment;
		public List<BackendIAPResult> resultList;

	}
}
